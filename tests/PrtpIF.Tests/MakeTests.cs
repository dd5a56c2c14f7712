/*
 * Runs Make end to end and checks the files it writes. Each test gets its own temporary directory,
 * fills it with empty material files from Touch, and waits in MakeAndWait until the recorder sees
 * MakeCompleted or MakeError. The assertions then read the vmp, the PlayList.xml in the output
 * folder and the frame images. One test checks ProgressDataParser directly against hand-built
 * records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using PrtpIF;
using Xunit;

namespace PrtpIF.Tests
{
	/// <summary>
	/// Make、Cancel と、それが頼る規則
	/// </summary>
	public class MakeTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets a fresh directory, which
		/// Dispose deletes with its contents.
		/// </summary>
		private readonly string m_dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PrtpIF.Tests", Guid.NewGuid().ToString("N"))).FullName;

		public void Dispose()
		{
			Directory.Delete(m_dir, true);
		}

		/// <summary>空の素材ファイルを作る</summary>
		private string Touch(string name)
		{
			string path = Path.Combine(m_dir, name);
			File.WriteAllBytes(path, new byte[0]);
			return path;
		}

		/// <summary>制作してMakeCompletedかMakeErrorを待つ</summary>
		private static Recorder MakeAndWait(IPrtpManager manager, string[] list, string outputDir, int templateID, string bgmPath)
		{
			Recorder recorder = new Recorder();
			manager.SetCallback(recorder);
			manager.Make(list, outputDir, templateID, bgmPath);
			// Thirty seconds with neither MakeCompleted nor MakeError fails the test; after an
			// error the recorder is still returned.
			Assert.True(recorder.Done.WaitOne(30000));
			return recorder;
		}

		[Fact]
		public void Make_PhotoAndMovie_CompletesWithTheScenesTitleAndFrames()
		{
			string photo = Touch("photo.jpg"), movie = Touch("clip.mp4");
			IPrtpManager manager = Host.Manager("en-US");
			manager.SetTitle("Summer", TitleType.MainTitle, 1);

			Recorder recorder = MakeAndWait(manager, new[] { photo, movie }, m_dir, 1, String.Empty);

			Assert.Equal(new[] { 1, 1, 0 }, new[] { recorder.Starts, recorder.Completions, recorder.Errors });
			Assert.True(recorder.Ticks >= 1);
			Assert.True(File.Exists(recorder.Prtp));
			XElement vmp = XElement.Load(recorder.Vmp);
			// Scenes must appear in the order the materials were passed.
			Assert.Equal(new[] { photo, movie }, vmp.Elements("Scene").Select(o => (string)o.Attribute("Path")));
			Assert.Equal("Summer", (string)vmp.Elements("Title").Single(o => (string)o.Attribute("type") == "MainTitle").Attribute("text"));
			// Only the mp4 gets a frame image, named after the file with the cut index appended,
			// in a Frames folder under the output directory.
			Assert.True(File.Exists(Path.Combine(m_dir, "Frames", "clip_0.jpg")));
			// Makeで作ったprtpはLoadPrtp無しで読める
			Assert.Equal(recorder.Vmp, manager.GetPrtpProperty(PrtpProperty.VmpPath));
			manager.LoadPrtp(recorder.Prtp);
			Assert.Equal("Memories", manager.GetPrtpProperty(PrtpProperty.TemplateName));
		}

		[Fact]
		public void Make_Options_OrderTheScenesAndSetTheDurationOnlyWhenUpToUser()
		{
			string newer = Touch("a.jpg"), older = Touch("b.jpg");
			// b.jpg is made a day older than a.jpg, so shooting-date order must put it first
			// although it is passed second.
			File.SetLastWriteTime(older, DateTime.Now.AddDays(-1));
			IPrtpManager manager = Host.Manager("en-US");
			manager.MaterialOrderType = OrderType.ShootingDateOrder;
			manager.TimelineDurationType = DurationType.UpToUser;
			manager.SetDuration(45000);

			Recorder recorder = MakeAndWait(manager, new[] { newer, older }, m_dir, 1, String.Empty);
			Assert.Equal(older, (string)XElement.Load(recorder.Vmp).Element("Scene").Attribute("Path"));
			Assert.Equal("45000", (string)XElement.Load(Path.Combine(m_dir, "PlayList.xml")).Attribute("duration"));

			manager.TimelineDurationType = DurationType.AdjustToBGM;
			// Same manager and folder, so PlayList.xml is overwritten; with AdjustToBGM the 45000
			// set earlier must not be written.
			MakeAndWait(manager, new[] { newer, older }, m_dir, 1, String.Empty);
			Assert.Null(XElement.Load(Path.Combine(m_dir, "PlayList.xml")).Attribute("duration"));
		}

		[Fact]
		public void Make_Errors_RaiseMakeErrorAndNoMakeCompleted()
		{
			string photo = Touch("photo.jpg");
			IPrtpManager manager = Host.Manager("en-US");
			Func<string[], string, int, string, int> error = (list, outputDir, templateID, bgmPath) =>
			{
				// MakeAndWait sets a fresh Recorder on each call, so the counts belong to that
				// call alone.
				Recorder recorder = MakeAndWait(manager, list, outputDir, templateID, bgmPath);
				Assert.Equal(0, recorder.Completions);
				return recorder.ErrorCode;
			};
			// Template 3 is not in the en-US list; the next three lines give a missing output
			// folder, a missing material and a missing BGM file.
			Assert.Equal(0x6001, error(new[] { photo }, m_dir, 3, String.Empty));
			Assert.Equal(0x6002, error(new[] { photo }, Path.Combine(m_dir, "missing"), 1, String.Empty));
			Assert.Equal(0x6003, error(new[] { Path.Combine(m_dir, "missing.jpg") }, m_dir, 1, String.Empty));
			Assert.Equal(0x6005, error(new[] { photo }, m_dir, 1, Path.Combine(m_dir, "missing.wav")));
		}

		[Fact]
		public void Cancel_AtThePbeKickersFirstTick_StopsWithNothingMore()
		{
			IPrtpManager manager = Host.Manager("en-US");
			Recorder recorder = new Recorder();
			// 1回目はアダプタ自身、2回目がPbeKickerの最初のTick
			recorder.TickAction = n => { if (2 == n) manager.Cancel(); };
			manager.SetCallback(recorder);
			manager.Make(new[] { Touch("a.jpg"), Touch("b.jpg") }, m_dir, 1, String.Empty);

			// After the cancel, neither MakeCompleted nor MakeError arrives within two seconds,
			// and no tick follows the second.
			Assert.False(recorder.Done.WaitOne(2000));
			Assert.Equal(2, recorder.Ticks);
		}

		[Fact]
		public void ProgressDataParser_PredictsShakeTimeFromStoredRecords()
		{
			// time = 1000 + 500 * jpg + 2000 * mp4
			XElement stored = new XElement(ProgressDataStore.ELEMENT_NAME,
				new[] { 2, 4, 6 }.Select(count => new XElement("Shake", new XAttribute("time", 1000 + 500 * count),
					new XElement("Material", new XAttribute("type", ".jpg"), new XAttribute("count", count)))),
				new[] { new[] { 1, 1 }, new[] { 3, 2 }, new[] { 2, 3 } }.Select(count => new XElement("Shake", new XAttribute("time", 1000 + 500 * count[0] + 2000 * count[1]),
					new XElement("Material", new XAttribute("type", ".jpg"), new XAttribute("count", count[0])),
					new XElement("Material", new XAttribute("type", ".mp4"), new XAttribute("count", count[1])))));
			// The jpg-only records with 2, 4 and 6 files hold times 2000, 3000 and 4000. The mixed
			// ones hold 3500, 6500 and 8000; for example, 3 jpg and 2 mp4 give 1000 + 1500 + 4000.
			ProgressDataParser parser = new ProgressDataParser(stored);
			Dictionary<string, int> materials = new Dictionary<string, int> { { ".jpg", 10 } };
			// This first result is not checked; the loop waits up to 100 times 100 ms until the
			// stored element holds three ShakePredict entries.
			parser.GetShakeTime(materials);

			// 解析はスレッドプールで動く
			for (int i = 0; i < 100 && stored.Descendants("ShakePredict").Elements().Count() < 3; i++)
			{
				Thread.Sleep(100);
			}
			// For 10 jpg this is 1000 + (int)(5000 * 1.3) = 7500; adding 2 mp4 adds (int)(4000 *
			// 1.3) = 5200, giving 12700.
			Assert.Equal(1000 + (int)(500 * 10 * 1.3), parser.GetShakeTime(materials));
			// 2種類の素材は、割り切れない行を含む連立方程式を解いて予測する
			Assert.Equal(1000 + (int)(500 * 10 * 1.3) + (int)(2000 * 2 * 1.3), parser.GetShakeTime(new Dictionary<string, int> { { ".jpg", 10 }, { ".mp4", 2 } }));
		}
	}
}

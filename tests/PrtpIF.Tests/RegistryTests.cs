/*
 * Writes values under the VRLP key of HKEY_LOCAL_MACHINE, which the stubs and PrtpIF read, so the
 * process needs write access there. Set records each name it writes. Dispose deletes just those
 * names, without failing on a name that is already gone, then closes the key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;
using PrtpIF;
using Xunit;

namespace PrtpIF.Tests
{
	/// <summary>
	/// VRLPキーの値を書くテスト。書いた値は後で消す
	/// </summary>
	[Collection("VRLP")]
	public class RegistryTests : IDisposable
	{
		/// <summary>
		/// CreateSubKey opens the key for writing and creates it if it is absent.
		/// </summary>
		private RegistryKey m_key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sony Corporation\VRLP");
		private List<string> m_written = new List<string>();

		private void Set(string name, object value)
		{
			m_key.SetValue(name, value);
			m_written.Add(name);
		}

		public void Dispose()
		{
			foreach (string name in m_written)
			{
				m_key.DeleteValue(name, false);
			}
			m_key.Close();
		}

		[Fact]
		public void Edition_NoPgxInTheTemplateFolder_Throws3001()
		{
			string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
			// Pointing TemplatePath at a new empty folder leaves no .pgx file for the edition
			// check.
			Set("TemplatePath", folder);
			Host.AssertError(0x3001, () => new PrtpManager().GetVMSEdition());
			Directory.Delete(folder);
		}

		[Fact]
		public void ModeDetection_ReportsTheTaggedModeAndAnimation()
		{
			Set("Mode", 3);
			Set("Animation", 1);
			Recorder recorder = new Recorder();
			IPrtpManager manager = new PrtpManager();
			// コールバック設定前の判定は通知しない
			manager.ModeDetection();
			manager.SetCallback(recorder);
			manager.ModeDetection();
			manager.AnimationDetection();
			// Detected carries both values, so after AnimationDetection the recorder holds mode 3
			// and animation true.
			Assert.Equal(3, recorder.Mode);
			Assert.True(recorder.Animation);
			Assert.Equal(3, manager.GetMode());
		}

		[Fact]
		public void TimeoutListener_NoResetWithinTimeOut_RaisesWaitTimeout()
		{
			// With TimeOut at 1, a Reset followed by Wait and no later Reset must raise
			// WaitTimeout within ten seconds.
			Set("TimeOut", 1);
			ManualResetEvent timedOut = new ManualResetEvent(false);
			TimeoutListener listener = new TimeoutListener();
			listener.WaitTimeout += (sender, e) => timedOut.Set();
			listener.Start();
			// 監視スレッドが待ちに入ってからWaitする(PbeKickerの最初のコールバックと同じ順)
			Thread.Sleep(500);
			listener.Reset();
			listener.Wait();
			Assert.True(timedOut.WaitOne(10000));
		}

		[Fact]
		public void PbeKicker_TimeOutPassesDuringTheRun_EndsWithTheKickersResult()
		{
			Set("TimeOut", 0);
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
			string[] files = new[] { "a.jpg", "b.jpg", "bgm.wav" }.Select(o => Path.Combine(dir, o)).ToArray();
			foreach (string file in files)
			{
				File.WriteAllBytes(file, new byte[0]);
			}
			new XElement("Template", new XAttribute("TemplateID", 1), new XAttribute("Duration", 60000)).Save(Path.Combine(dir, "template.xml"));
			// The playlist carries what PbeKicker reads: the template folder, the output path, two
			// materials and the BGM, all of them existing files.
			XElement playList = new XElement("PrtpPlaylist", new XAttribute("TargetTemplate", dir), new XAttribute("OutputPath", Path.Combine(dir, "a.vmp")),
				new XAttribute("language", "en-US"), new XAttribute("makeType", 0), new XAttribute("orderType", 0), new XAttribute("durationType", 0),
				new XElement("Material", new XAttribute("Path", files[0])), new XElement("Material", new XAttribute("Path", files[1])),
				new XElement("BGM", new XAttribute("Path", files[2])));
			IMoudleLauncher launcher = MoudleLauncherFactory.Create(LauncherEnum.PbeKicker,
				new LauncherParamter(String.Empty, files[2], new MemoryStream(Encoding.UTF8.GetBytes(playList.ToString())), new MakeProcessWatcher()));
			int errors = 0;
			launcher.SetErrorHandler((sender, e) => errors++);
			// 2回目のTickの間に、1回目の後のタイムアウトでPbeKickerが強制終了される
			launcher.SetTickHandler((sender, e) => Thread.Sleep(300));

			// The run must still return a result from Launch and raise no error callback.
			Assert.NotNull(launcher.Launch(true));
			Assert.Equal(0, errors);
			Directory.Delete(dir, true);
		}
	}
}

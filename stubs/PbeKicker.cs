// 代替: 製品のPBEムービーエンジン PbeKicker (描画はせず、プレイリストからシーンを並べたvmpを書く)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PbeKicker
{
	/// <summary>PbeKickerの戻り値</summary>
	public enum PbeKickerErrorCode
	{
		Success = 0,
	}

	/// <summary>コールバックの種類</summary>
	public enum EventState
	{
		E_ERROR,
		E_WAIT_START,
		E_WAIT_END,
		E_PROGRESS,
	}

	/// <summary>コールバックの引数</summary>
	public interface ICallbackParam
	{
		/// <summary>キャンセル要求</summary>
		bool Cancel { get; set; }
		/// <summary>イベントの種類</summary>
		EventState Event { get; }
		/// <summary>エラーコード</summary>
		int ErrorCode { get; }
		/// <summary>見積り総時間(ミリ秒)</summary>
		int TotalTime { get; }
	}

	/// <summary>コールバック受け取り側</summary>
	public interface IPbeCallbackRef
	{
		void OnCallback(ICallbackParam pParam);
	}

	internal class CallbackParam : ICallbackParam
	{
		public bool Cancel { get; set; }
		public EventState Event { get; set; }
		public int ErrorCode { get; set; }
		public int TotalTime { get; set; }
	}

	/// <summary>
	/// プレイリストからvmpを作る
	/// </summary>
	public static class PbeKicker
	{
		#region fields
		private const int TEMPLATE_NOT_FOUND = 0x00006001;
		private const int NO_MATERIAL = 0x00006003;
		private const int BGM_NOT_FOUND = 0x00006005;
		private static volatile bool m_forceCancel = false;
		#endregion

		/// <summary>実行中の制作を強制終了</summary>
		public static void ForceCancel()
		{
			m_forceCancel = true;
		}

		/// <summary>
		/// プレイリストを読み、vmpを書く
		/// </summary>
		/// <param name="playList">PrtpPlaylistのストリーム</param>
		/// <param name="callback">進捗の通知先</param>
		/// <param name="vmpList">作ったvmp(DRP)のストリーム</param>
		public static int Run(Stream playList, IPbeCallbackRef callback, out IList<Stream> vmpList)
		{
			m_forceCancel = false;
			vmpList = new List<Stream>();
			XElement list = XElement.Load(playList);

			string templateDir = (string)list.Attribute("TargetTemplate");
			if (!Directory.Exists(templateDir))
			{
				return TEMPLATE_NOT_FOUND;
			}
			List<string> scenes = list.Elements("Material").Select(o => (string)o.Attribute("Path")).Where(File.Exists).ToList();
			if (scenes.Count == 0)
			{
				return NO_MATERIAL;
			}
			string bgm = (string)list.Element("BGM").Attribute("Path");
			if (!File.Exists(bgm))
			{
				return BGM_NOT_FOUND;
			}
			switch ((int)list.Attribute("orderType"))
			{
				case 1:
					scenes = scenes.OrderBy(File.GetLastWriteTime).ToList();
					break;
				case 2:
					Random random = new Random();
					scenes = scenes.OrderBy(o => random.Next()).ToList();
					break;
				default:
					break;
			}

			XElement template = XElement.Load(Path.Combine(templateDir, "template.xml"));
			XElement vmp = new XElement("Vmp",
				new XAttribute("VmpPath", (string)list.Attribute("OutputPath")),
				new XAttribute("TemplateID", (string)template.Attribute("TemplateID")),
				new XAttribute("AudioPath", bgm),
				new XAttribute("Duration", (string)list.Attribute("duration") ?? (string)template.Attribute("Duration")),
				new XAttribute("language", (string)list.Attribute("language")),
				new XAttribute("makeType", (string)list.Attribute("makeType")),
				new XAttribute("orderType", (string)list.Attribute("orderType")),
				new XAttribute("durationType", (string)list.Attribute("durationType")),
				list.Elements("Title").Select(o => new XElement(o)));

			Stopwatch watch = Stopwatch.StartNew();
			for (int i = 0; i < scenes.Count; i++)
			{
				vmp.Add(new XElement("Scene", new XAttribute("Path", scenes[i])));
				CallbackParam param = new CallbackParam
				{
					Event = EventState.E_PROGRESS,
					TotalTime = (int)(watch.ElapsedMilliseconds * scenes.Count / (i + 1)),
				};
				callback.OnCallback(param);
				if (param.Cancel || m_forceCancel)
				{
					return (int)PbeKickerErrorCode.Success;
				}
			}

			vmp.Save((string)list.Attribute("OutputPath"));
			vmpList.Add(new MemoryStream(Encoding.UTF8.GetBytes(vmp.ToString())));
			return (int)PbeKickerErrorCode.Success;
		}
	}
}

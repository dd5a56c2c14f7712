// 代替: 製品の動画フレーム切り出しモジュール PrtpFrameCutter (画像は作らず、切り出し点ごとに空のjpgを置く)
using System;
using System.IO;
using System.Xml.Linq;

namespace PrtpFrameCutter
{
	/// <summary>フレームカットのイベントデータ</summary>
	public interface IEventArgs
	{
		/// <summary>エラーコード</summary>
		int ErrorCode { get; }
	}

	/// <summary>フレームカットの通知先</summary>
	public interface IFrameCutCallbackRef
	{
		void OnStart(IEventArgs Param);
		void OnComplete(IEventArgs Param);
		void OnCancel(IEventArgs Param);
		void OnError(IEventArgs Param);
		void OnEnd(IEventArgs Param);
	}

	internal class FrameCutEventArgs : IEventArgs
	{
		public int ErrorCode { get; set; }
	}

	/// <summary>
	/// FrameCutter.xmlの切り出し点ごとにフレーム画像を作る
	/// </summary>
	public class ImageGenerator
	{
		#region fields
		private const int CANNOT_CUT = 0x00006200;
		private volatile bool m_canceled = false;
		#endregion

		public static ImageGenerator CreateInstance()
		{
			return new ImageGenerator();
		}

		/// <summary>中断</summary>
		public void Cancel()
		{
			m_canceled = true;
		}

		/// <summary>
		/// フレームを切り出す(同期)
		/// </summary>
		/// <param name="xml">FrameCutter.xmlのパス</param>
		/// <param name="callback">通知先</param>
		public void Cut(string xml, IFrameCutCallbackRef callback)
		{
			IEventArgs args = new FrameCutEventArgs();
			callback.OnStart(args);
			XElement root = XElement.Load(xml);
			string output = (string)root.Attribute("Output");
			Directory.CreateDirectory(output);
			foreach (XElement material in root.Elements("Material"))
			{
				string path = (string)material.Attribute("path");
				if (!File.Exists(path))
				{
					callback.OnError(new FrameCutEventArgs { ErrorCode = CANNOT_CUT });
					return;
				}
				int n = 0;
				foreach (XElement cutPoint in material.Elements("CutPoint"))
				{
					File.Create(Path.Combine(output, Path.GetFileNameWithoutExtension(path) + "_" + n++ + ".jpg")).Close();
					callback.OnComplete(args);
					if (m_canceled)
					{
						callback.OnCancel(args);
						return;
					}
				}
			}
			callback.OnEnd(args);
		}
	}
}

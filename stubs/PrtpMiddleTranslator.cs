// 代替: 製品のパラメータスクリプト変換モジュール PrtpMiddleTranslator (DRPからprtpとFrameCutter.xmlを書く)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PrtpMiddleTranslator
{
	/// <summary>
	/// 変換クラスを生成する
	/// </summary>
	public static class MiddleTranslatorFactory
	{
		public static IMiddleTranslator Create()
		{
			return new MiddleTranslator();
		}
	}

	/// <summary>
	/// DRP(vmp)をprtpに変換する
	/// </summary>
	public interface IMiddleTranslator
	{
		/// <summary>
		/// prtpを書き、フレームカットが要るならFrameCutter.xmlも書く
		/// </summary>
		int Translate(IList<Stream> drpXml, string guidelinePath, string prtpPath, ref bool isFrameCutExe);
	}

	internal class MiddleTranslator : IMiddleTranslator
	{
		#region fields
		private const int PGX_NOT_FOUND = 0x00006100;
		/// <summary>フレームカットする動画とRAWの拡張子</summary>
		private static readonly string[] CUT_EXTENSIONS =
		{
			".mpeg", ".wmv", ".mpg", ".m2ts", ".mts", ".mp4", ".avi", ".m2t", ".mov", ".qt", ".qtw", ".arw", ".sr2", ".srf"
		};
		#endregion

		public int Translate(IList<Stream> drpXml, string guidelinePath, string prtpPath, ref bool isFrameCutExe)
		{
			if (Directory.GetFiles(guidelinePath, "*.pgx").Length == 0)
			{
				return PGX_NOT_FOUND;
			}
			List<XElement> vmps = drpXml.Select(o => XElement.Load(o)).ToList();
			XElement vmp = vmps.First();
			List<string> scenes = vmps.SelectMany(o => o.Elements("Scene")).Select(o => (string)o.Attribute("Path")).ToList();

			new XElement("Prtp",
				new XAttribute("TemplateID", (string)vmp.Attribute("TemplateID")),
				new XAttribute("VmpPath", (string)vmp.Attribute("VmpPath")),
				new XAttribute("AudioPath", (string)vmp.Attribute("AudioPath")),
				new XAttribute("SceneNum", scenes.Count),
				new XAttribute("Duration", (string)vmp.Attribute("Duration"))).Save(prtpPath);

			string folder = Path.GetDirectoryName(prtpPath);
			List<string> cuts = scenes.Where(o => CUT_EXTENSIONS.Contains(Path.GetExtension(o).ToLower())).ToList();
			if (cuts.Count > 0)
			{
				new XElement("FrameCutter",
					new XAttribute("Output", Path.Combine(folder, "Frames")),
					cuts.Select(o => new XElement("Material", new XAttribute("path", o), new XElement("CutPoint", new XAttribute("time", 0)))))
					.Save(Path.Combine(folder, "FrameCutter.xml"));
				isFrameCutExe = true;
			}
			return 0;
		}
	}
}

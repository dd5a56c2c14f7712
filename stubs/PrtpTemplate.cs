// 代替: 製品のテンプレートモジュール PrtpTemplate (テンプレートフォルダの template.xml を読む)
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace PrtpTemplate
{
	/// <summary>
	/// テンプレート管理クラスを生成する
	/// </summary>
	public static class PrtpTemplateManagerFactory
	{
		public static IPrtpTemplateManager CreateInstance()
		{
			return new PrtpTemplateManager();
		}
	}

	/// <summary>
	/// テンプレート管理
	/// </summary>
	public interface IPrtpTemplateManager
	{
		/// <summary>ガイドライン(テンプレート)フォルダのパス</summary>
		string GuidelinePath { get; }
		/// <summary>有効なテンプレートIDリスト(昇順)</summary>
		int[] TemplateIdList { get; }
		/// <summary>ガイドラインフォルダのテンプレートをすべて読み込む</summary>
		void LoadGuideline();
		/// <summary>言語に合うテンプレートを残す</summary>
		int SearchTemplate(string lang);
		/// <summary>テンプレートを取得(無ければnull)</summary>
		IPrtpTemplate GetTemplate(int id);
	}

	/// <summary>
	/// テンプレート(タイトルの列挙)
	/// </summary>
	public interface IPrtpTemplate : IEnumerable<PrtpTitle>
	{
		/// <summary>テンプレートフォルダ</summary>
		string TemplateDirectory { get; }
		/// <summary>既定BGMのパス</summary>
		string DefaultBgmPath { get; }
		/// <summary>テンプレートのプロパティを取得</summary>
		string GetProperty(string name);
	}

	/// <summary>
	/// テンプレートのタイトル
	/// </summary>
	public class PrtpTitle
	{
		/// <summary>タイトルの種類(TitleTypeの名前)</summary>
		public string Type { get; internal set; }
		/// <summary>タイトル文字</summary>
		public string Text { get; set; }
	}

	internal class PrtpTemplateManager : IPrtpTemplateManager
	{
		#region fields
		private const int NO_TEMPLATE = 0x00002000;
		private List<Template> m_loaded = new List<Template>();
		private List<Template> m_searched = new List<Template>();
		#endregion

		public string GuidelinePath
		{
			get
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Sony Corporation\VRLP");
				object val = (key == null) ? null : key.GetValue("TemplatePath");
				if (val != null)
				{
					return val.ToString();
				}
				// シャドウコピーされても元の場所の隣を見る
				return Path.Combine(Path.GetDirectoryName(new Uri(typeof(PrtpTemplateManager).Assembly.CodeBase).LocalPath), "Templates");
			}
		}

		public int[] TemplateIdList
		{
			get { return m_searched.Select(o => o.Id).OrderBy(o => o).ToArray(); }
		}

		public void LoadGuideline()
		{
			m_loaded = Directory.GetDirectories(GuidelinePath)
				.Select(o => Path.Combine(o, "template.xml"))
				.Where(File.Exists)
				.Select(o => new Template(o))
				.ToList();
		}

		public int SearchTemplate(string lang)
		{
			m_searched = m_loaded.Where(o => o.GetProperty("Language") == lang).ToList();
			return m_searched.Count == 0 ? NO_TEMPLATE : 0;
		}

		public IPrtpTemplate GetTemplate(int id)
		{
			return m_searched.FirstOrDefault(o => o.Id == id);
		}
	}

	internal class Template : IPrtpTemplate
	{
		#region fields
		private XElement m_root;
		private List<PrtpTitle> m_titles;
		#endregion

		public Template(string templateXml)
		{
			m_root = XElement.Load(templateXml);
			TemplateDirectory = Path.GetDirectoryName(templateXml);
			m_titles = m_root.Elements("Title")
				.Select(o => new PrtpTitle { Type = (string)o.Attribute("Type"), Text = (string)o.Attribute("Text") })
				.ToList();
		}

		public int Id
		{
			get { return int.Parse(GetProperty("TemplateID")); }
		}

		public string TemplateDirectory { get; private set; }

		public string DefaultBgmPath
		{
			get { return GetProperty("AudioPath"); }
		}

		public string GetProperty(string name)
		{
			XAttribute attr = m_root.Attribute(name);
			if (attr == null)
			{
				return String.Empty;
			}
			return name.EndsWith("Path") ? Path.Combine(TemplateDirectory, attr.Value) : attr.Value;
		}

		public IEnumerator<PrtpTitle> GetEnumerator()
		{
			return m_titles.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

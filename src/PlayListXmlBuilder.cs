using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

namespace PrtpIF
{
	/// <summary>
	/// PlayList.xml用のXmlBuilder
	/// </summary>
	internal class PlayListXmlBuilder : IXmlBuilder
	{
		private IXmlBuilderParamter m_param;
		private XmlDocument m_doc;

		private Regex NO_MATERIAL = new Regex(".arw", RegexOptions.IgnoreCase);

		public PlayListXmlBuilder(IXmlBuilderParamter param)
			: base()
		{
			m_param = param;

		}

		/// <summary>
		/// Call order fixes child order: every Title, then every Material, then one BGM. The root
		/// is appended last, after the declaration.
		/// </summary>
		public void Build()
		{
			m_doc = new XmlDocument();
			// SaveToMemory encodes in UTF-8 to match this declaration.
			m_doc.AppendChild(m_doc.CreateXmlDeclaration("1.0", "utf-8", ""));
			XmlElement root = BuildRootElement();

			BuildTitleElement(root);

			BuildMaterialElement(root);

			BuildBGMElement(root);

			m_doc.AppendChild(root);
		}

		private void BuildTitleElement(XmlElement rootElement)
		{
			foreach (var title in m_param.PrtpTemplate)
			{
				XmlElement node = m_doc.CreateElement("Title");
				XmlAttribute type = m_doc.CreateAttribute("type");
				type.Value = title.Type.ToString();

				XmlAttribute text = m_doc.CreateAttribute("text");
				text.Value = title.Text;

				node.Attributes.Append(type);
				node.Attributes.Append(text);

				rootElement.AppendChild(node);
			}
		}

		private XmlElement BuildRootElement()
		{

			XmlElement root = m_doc.CreateElement("PrtpPlaylist");
			XmlAttribute targetTemplate = m_doc.CreateAttribute("TargetTemplate");
			targetTemplate.Value = m_param.PrtpTemplate.TemplateDirectory;

			XmlAttribute outputPath = m_doc.CreateAttribute("OutputPath");
			outputPath.Value = m_param.VmpPath;

			XmlAttribute language = m_doc.CreateAttribute("language");
			language.Value = m_param.Lang;

			root.Attributes.Append(targetTemplate);
			root.Attributes.Append(outputPath);
			root.Attributes.Append(language);

			XmlAttribute duration;
			// duration is written only when it is positive and the type is UpToUser; otherwise the
			// attribute is omitted.
			if( 0 < m_param.Duration && m_param.DurationType == DurationType.UpToUser )
			{
				duration = m_doc.CreateAttribute("duration");
				duration.Value = m_param.Duration.ToString();
				root.Attributes.Append(duration);
			}
			
			// Enum values are written as their integer values, not their names.
			XmlAttribute durationType = m_doc.CreateAttribute("durationType");
			durationType.Value = ((int)(m_param.DurationType)).ToString();

			XmlAttribute makeType = m_doc.CreateAttribute("makeType");
			makeType.Value = ((int)(m_param.MakeType)).ToString();

			XmlAttribute orderType = m_doc.CreateAttribute("orderType");
			orderType.Value = ((int)(m_param.OrderType)).ToString();

			root.Attributes.Append(makeType);
			root.Attributes.Append(durationType);
			root.Attributes.Append(orderType);

			return root;
		}

		private void BuildMaterialElement(XmlElement parent)
		{
			// MaterialList must support indexing; an empty list writes no Material element.
			for (int i = 0; i < m_param.MaterialList.Count(); i++)
			{
				XmlElement node = m_doc.CreateElement("Material");
				XmlAttribute path = m_doc.CreateAttribute("Path");
				path.Value = m_param.MaterialList[i];

				node.Attributes.Append(path);
				parent.AppendChild(node);
			}
		}

		private void BuildBGMElement(XmlElement parent)
		{
			XmlElement node = m_doc.CreateElement("BGM");
			XmlAttribute path = m_doc.CreateAttribute("Path");
			// BGMが指定されていない場合はテンプレートのデフォルトパスを使用
			path.Value = (String.IsNullOrEmpty(m_param.Bgm) ? m_param.PrtpTemplate.DefaultBgmPath : m_param.Bgm);
			node.Attributes.Append(path);
			parent.AppendChild(node);
		}

		/// <summary>
		/// Before Build, Save writes nothing and SaveToMemory returns a null stream.
		/// </summary>
		public void Save(string fileName)
		{
			if (null == m_doc)
			{
				return;
			}
			m_doc.Save(fileName);
		}

		public void SaveToMemory(out Stream stream)
		{
			if (null == m_doc)
			{
				stream = null;
				return;
			}
			// The new stream starts at position 0 and belongs to the caller.
			byte[] buffer = Encoding.UTF8.GetBytes(m_doc.InnerXml);
			stream = new MemoryStream(buffer);
		}
	}
}

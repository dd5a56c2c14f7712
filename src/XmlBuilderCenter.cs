/*
 * Creates an XML builder by type; only PlayList yields one, while FrameCutter and any other value
 * return null.
 */
namespace PrtpIF
{
	/// <summary>
	/// エクスポートするXmlファイルの作成用
	/// </summary>
	internal static class XmlBuilderCenter
	{
		public static IXmlBuilder CreateBuilder(BuilderType type, IXmlBuilderParamter param)
		{
			IXmlBuilder builder = null;
			switch (type)
			{
				case BuilderType.PlayList:
					builder = new PlayListXmlBuilder(param);
					break;
				case BuilderType.FrameCutter:
					break;
				default:
					break;
			}

			return builder;
		}
	}
}

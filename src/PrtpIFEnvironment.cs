/*
 * Process-wide static paths for the files passed between modules, each starting as an empty string
 * and set or read by any caller without checks; PrtpPath also exposes its backing field publicly,
 * so both write the same value.
 */
namespace PrtpIF
{
	/// <summary>
	/// モジュール間でのインターフェースとなるファイルの情報
	/// </summary>
	internal static class PrtpIFEnvironment
	{
		private static string m_PlayListPath = string.Empty;
		public static string PlayListPath
		{
			get { return m_PlayListPath; }
			set { m_PlayListPath = value; }
		}

		private static string m_vmpPath = string.Empty;
		public static string VMPPath
		{
			get { return m_vmpPath; }
			set { m_vmpPath = value; }
		}

		private static string m_frameCutterXml = string.Empty;
		public static string FrameCutterXml
		{
			get { return m_frameCutterXml; }
			set { m_frameCutterXml = value; }
		}

		public static string m_prtpPath = string.Empty;
		public static string PrtpPath
		{
			get { return m_prtpPath; }
			set { m_prtpPath = value; }
		}
	}
}

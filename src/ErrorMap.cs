/*
 * Maps numeric error codes to English messages and wraps each pair in a COMException whose HResult
 * is the code. Every static field below constructs an ErrorMap during type initialization, and
 * each constructor first makes sure the shared message table exists, so the first field fills the
 * table and the rest reuse it. Callers pick a field and read its Exception, usually through
 * HRESULT.Make, which throws or publishes that same exception object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrtpIF
{
	/// <summary>
	/// エラーコードに対応するメッセージ付きのCOMExceptionを保持する
	/// </summary>
	internal class ErrorMap
	{		
		/// <summary>
		/// Each field's exception is created once here, so every throw of, say, NO_VME_LIST reuses
		/// one COMException instance carrying code 0x00002000.
		/// </summary>
		public static readonly ErrorMap NO_VME_LIST = new ErrorMap(0x00002000);
		public static readonly ErrorMap PGX_FILE_NOT_EXIST = new ErrorMap(0x00003001);
		public static readonly ErrorMap TEMPLATEID_NOT_IN_LIST_4 = new ErrorMap(0x00004001);
		public static readonly ErrorMap VALUE_NOT_IN_ENUM_PROPERTY = new ErrorMap(0x00004002);
		public static readonly ErrorMap NOT_SET_LANG_40 = new ErrorMap(0x00004003);
		public static readonly ErrorMap PRTP_FILE_NOT_EXIST = new ErrorMap(0x00004100);
		public static readonly ErrorMap NOT_SET_LANG_41 = new ErrorMap(0x00004101);
		public static readonly ErrorMap MUST_HAS_PRTP_FILE = new ErrorMap(0x00004200);
		public static readonly ErrorMap TEMPLATEID_NOT_IN_LIST_7 = new ErrorMap(0x00007000);
		public static readonly ErrorMap NOT_SET_LANG_70 = new ErrorMap(0x00007001);
		public static readonly ErrorMap TEMPLATEID_NOT_IN_LIST_8 = new ErrorMap(0x00008000);
		public static readonly ErrorMap VALUE_NOT_IN_ENUM_TITLETYPE = new ErrorMap(0x00008001);
		public static readonly ErrorMap NOT_SET_LANG_80 = new ErrorMap(0x00008002);

		/// <summary>
		/// Shared by every instance and left public; it stays null until the first constructor call
		/// fills it, and it also holds codes in the 0x00006xxx range that have no field of their
		/// own.
		/// </summary>
		public static Dictionary<int, string> m_messageMap = null;

		private static void InitMessageMap()
		{
			// The null check makes the fill run once; Dictionary.Add throws on a repeated key, so
			// each code may appear only once below.
			if (null == m_messageMap)
			{
				m_messageMap = new Dictionary<int, string>();
				m_messageMap.Add(0x00002000, "Cannot find any VMS template.");
				m_messageMap.Add(0x00003001, "Cannot find any file with extension pgx.");
				m_messageMap.Add(0x00004001, "Cannot find ID in ValidTemplateIdList.");
				m_messageMap.Add(0x00004002, "Cannot find the value of property in the enumeration.");
				m_messageMap.Add(0x00004003, "Invoke this function in case of no SetLanguage(String lang).");
				
				m_messageMap.Add(0x00004100, "Cannot find the prtp file.");
				m_messageMap.Add(0x00004101, "Invoke this function in case of no SetLanguage(String lang).");

				m_messageMap.Add(0x00004200, "The situation is that GetPrtpProperty(PrtpProperty property) is invoked without implementing LoadPrtp or Make.");
				m_messageMap.Add((int)PrtpErrorKind.E_UNKNOWN, "Unknown Error.");
				m_messageMap.Add(0x00006001, "Cannot find templates.");
				m_messageMap.Add(0x00006002, "OutputPath is empty, or cannot find the folder.");
				m_messageMap.Add(0x00006003, "No media files in media list.(Or cannot find any media files.)");
				m_messageMap.Add(0x00006005, "Cannot read BGM(BGM's path is empty, or cannot find BGM), or BGM' length is out of 10sec to 10min.");
				m_messageMap.Add(0x00006006, "Cannot add media files.(AddMaterial Error)");
				m_messageMap.Add(0x00006007, "Timeline' length is out of 10sec to 10min.");
				m_messageMap.Add(0x00006008, "No enough free space on the drive for generating the vmp file.");
				m_messageMap.Add(0x00006009, "Cannot open BGM.(AddAudioFile Error)");
				
				m_messageMap.Add(0x00006100, "Cannot find the file with extension pgx.");
				m_messageMap.Add(0x00006101, "No enough free space on the drive for generating prtp file.");
				m_messageMap.Add(0x00006102, "No enough free space on the drive for generating FrameCutter.Xml file.");
				
				m_messageMap.Add(0x00006200, "Cannot devide the media file or cannot find the media file.");
				m_messageMap.Add(0x00006201, "Cannot open the movie.(MediaObject Generate Error)");

				m_messageMap.Add(0x00007000, "Cannot find ID in ValidTemplateIdList.");
				m_messageMap.Add(0x00007001, "Invoke this function in case of no SetLanguage(String lang).");
				
				m_messageMap.Add(0x00008000, "Cannot find ID in ValidTemplateIdList.");
				m_messageMap.Add(0x00008001, "Cannot find the value of titleType in the enumeration.");
				m_messageMap.Add(0x00008002, "Invoke this function in case of no SetLanguage(String lang).");
			}						
		}

		public ErrorMap(int code)
		{
			InitMessageMap();			
			// GetMessageFromCode relies on the table that InitMessageMap has just ensured, so
			// these two calls must stay in this order.
			this.Exception = new COMException(GetMessageFromCode(code),code);
		}

		private string GetMessageFromCode(int code)
		{
			// A code missing from the table, such as 0x00006004, falls through to the generic text
			// instead of throwing a KeyNotFoundException.
			if (m_messageMap.Keys.Contains(code))
			{
				return m_messageMap[code];
			}
			else
			{
				return "Unknown Error.";
			}
		}

		public COMException Exception { get; private set; }

	}
}

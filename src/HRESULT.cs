/*
 * Wraps an ErrorMap so its COMException can either be thrown or published as the calling thread's
 * COM error information; SUCCESS and FAILD test an int against S_OK, which is 0.
 */
using System;
using System.Runtime.InteropServices;

namespace PrtpIF
{
	/// <summary>
	/// HRESULTの仕様とハーネスに合わせたクラス
	/// </summary>
	internal class HRESULT
	{
		public static readonly int S_OK = 0;

		[DllImport("oleaut32.dll")]
		public static extern void CreateErrorInfo(out IntPtr pInfo);

		[DllImport("oleaut32.dll")]
		public static extern int SetErrorInfo(int code, IntPtr pInfo);

		[DllImport("oleaut32.dll")]
		public static extern int GetErrorInfo(int code, out IntPtr pInfo);

		private ErrorMap m_map;

		protected HRESULT(ErrorMap map)
		{
			m_map = map;
		}

		public static bool SUCCESS(int hr)
		{
			return hr == S_OK;
		}

		public static bool FAILD(int hr)
		{
			return hr != S_OK;
		}

		public static HRESULT Make(ErrorMap map)
		{
			return new HRESULT(map);
		}

		public void Throw()
		{
			throw m_map.Exception;
		}

		public void Write()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				return;
			}
			IntPtr ppinfo = IntPtr.Zero;
			IntPtr p = IntPtr.Zero;

			// Builds an error-info object, sets its description to the mapped message, queries it
			// for the interface named by g and installs that pointer with SetErrorInfo so COM
			// callers can read the text; non-Windows NT platforms skip all of this.
			CreateErrorInfo(out ppinfo);
			ICreateErrorInfo cei = (ICreateErrorInfo)Marshal.GetTypedObjectForIUnknown(ppinfo, typeof(ICreateErrorInfo));
			cei.SetDescription(m_map.Exception.Message);

			Guid g = new Guid("1CF2B120-547D-101B-8E65-08002B2BD119");
			Marshal.QueryInterface(ppinfo, ref g, out p);
			SetErrorInfo(0, p);
		}

	}
}

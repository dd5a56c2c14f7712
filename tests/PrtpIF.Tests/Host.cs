/*
 * Test helpers standing in for the host: Recorder counts and stores each IPrtpCallBack call, and
 * Host builds a manager with its language set or checks the HRESULT of a thrown COMException.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using PrtpIF;
using Xunit;

// 制作の静的な状態(PrtpIFEnvironment, ProgressDataStore)とVRLPキーを共有するので順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrtpIF.Tests
{
	/// <summary>
	/// ホストの役: 受けたコールバックを記録する
	/// </summary>
	internal class Recorder : IPrtpCallBack
	{
		public readonly ManualResetEvent Done = new ManualResetEvent(false);
		public Action<int> TickAction = n => { };
		/// <summary>
		/// Only Mode starts at -1, so a test can tell that no Detected call arrived; the other
		/// counters start at 0.
		/// </summary>
		public int Starts, Ticks, Completions, Errors, ErrorCode, Mode = -1;
		public bool Animation;
		public string Vmp, Prtp;

		public void MakeStart() { Starts++; }
		/// <summary>
		/// TickAction gets the count after the increment, so the first tick passes 1.
		/// </summary>
		public void MakeTick(int elapse, int total) { TickAction(++Ticks); }
		public void MakeCompleted(string vmp, string prtp) { Completions++; Vmp = vmp; Prtp = prtp; Done.Set(); }
		public void MakeError(int errorCode) { Errors++; ErrorCode = errorCode; Done.Set(); }
		public void Detected(int modeIndex, bool isAnimation) { Mode = modeIndex; Animation = isAnimation; }
	}

	internal static class Host
	{
		/// <summary>言語を設定したPrtpManager</summary>
		public static IPrtpManager Manager(string lang)
		{
			IPrtpManager manager = new PrtpManager();
			manager.SetLanguage(lang);
			return manager;
		}

		/// <summary>COMExceptionのErrorCodeを確かめる</summary>
		public static void AssertError(int code, Action call)
		{
			// Fails unless the call throws a COMException whose ErrorCode equals code.
			Assert.Equal(code, Assert.Throws<COMException>(call).ErrorCode);
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using PrtpIF;
using Xunit;

namespace PrtpIF.Tests
{
	/// <summary>
	/// VRLPキーの値を書くテスト。書いた値は後で消す
	/// </summary>
	[Collection("VRLP")]
	public class RegistryTests : IDisposable
	{
		private RegistryKey m_key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Sony Corporation\VRLP");
		private List<string> m_written = new List<string>();

		private void Set(string name, object value)
		{
			m_key.SetValue(name, value);
			m_written.Add(name);
		}

		public void Dispose()
		{
			foreach (string name in m_written)
			{
				m_key.DeleteValue(name, false);
			}
			m_key.Close();
		}

		[Fact]
		public void Edition_NoPgxInTheTemplateFolder_Throws3001()
		{
			string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
			Set("TemplatePath", folder);
			Host.AssertError(0x3001, () => new PrtpManager().GetVMSEdition());
			Directory.Delete(folder);
		}

		[Fact]
		public void ModeDetection_ReportsTheTaggedModeAndAnimation()
		{
			Set("Mode", 3);
			Set("Animation", 1);
			Recorder recorder = new Recorder();
			IPrtpManager manager = new PrtpManager();
			// コールバック設定前の判定は通知しない
			manager.ModeDetection();
			manager.SetCallback(recorder);
			manager.ModeDetection();
			manager.AnimationDetection();
			Assert.Equal(3, recorder.Mode);
			Assert.True(recorder.Animation);
			Assert.Equal(3, manager.GetMode());
		}

		[Fact]
		public void TimeoutListener_NoResetWithinTimeOut_RaisesWaitTimeout()
		{
			Set("TimeOut", 1);
			ManualResetEvent timedOut = new ManualResetEvent(false);
			TimeoutListener listener = new TimeoutListener();
			listener.WaitTimeout += (sender, e) => timedOut.Set();
			listener.Start();
			// 監視スレッドが待ちに入ってからWaitする(PbeKickerの最初のコールバックと同じ順)
			Thread.Sleep(500);
			listener.Reset();
			listener.Wait();
			Assert.True(timedOut.WaitOne(10000));
		}
	}
}

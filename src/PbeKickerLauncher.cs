/*
 * Runs the playlist through PbeKicker synchronously while a TimeoutListener watches for stalls,
 * and turns kicker callbacks into tick and error events. Progress and wait callbacks reset the
 * listener's countdown; if it expires without a cancel, the kicker is force-cancelled and the
 * listener is dropped, which turns later listener calls into no-ops.
 */
using System;
using System.Collections.Generic;
using PbeKicker;
using System.IO;

namespace PrtpIF
{
	/// <summary>
	/// Pbekicker用の起動クラス
	/// </summary>
	internal class PbeKickerLauncher : MoudleLauncherBase,IPbeCallbackRef
	{
		private ILauncherParamter m_param;
		private bool m_Cancel = false;
		private TimeoutListener m_listener = null;

		public PbeKickerLauncher(ILauncherParamter param)
			: base()
		{
			m_param = param;
			m_listener = new TimeoutListener();
			m_listener.WaitTimeout += new EventHandler(m_listener_WaitTimeout);
		}

		void m_listener_WaitTimeout(object sender, EventArgs e)
		{
			if (m_Cancel) return;
			// タイムアウトとみなす
			m_listener.Stop();
			PbeKicker.PbeKicker.ForceCancel();
			m_listener = null;
		}

		protected override ILauncherResault LaunchCore(bool IsWaitFor)
		{			
			// 動作主体
			LauncherResault result = null;
			try
			{
				IList<Stream> vmpList = null;

				m_listener.Start();
				// Success yields a result holding the produced vmp streams; any other code or an
				// exception raises an error event and the method returns null.
				var code = PbeKicker.PbeKicker.Run(m_param.PlayListStream, this, out vmpList); // Call Kicker
				m_listener?.Stop();

				if ((int)(PbeKickerErrorCode.Success) == code)
				{	// 成功
					result = new LauncherResault(vmpList);
				}
				else
				{	// エラー
					OnError(new MakeErrorEventArgs(code));
				}
			}
			catch (Exception)
			{
				OnError(new MakeErrorEventArgs((int)PrtpErrorKind.E_UNKNOWN));
			}
			
			return result;
		}

		protected override void CancelCore()
		{
			m_Cancel = true;
			m_listener?.Stop();
			// A forced cancel is issued only when BgmPath names no existing file; otherwise
			// cancellation relies on the flag handed back in OnCallback.
			if (m_Cancel == true 
				&& m_param != null
				&& !File.Exists(m_param.BgmPath))
			{
				PbeKicker.PbeKicker.ForceCancel();
			}
		}



		#region IPbeCallbackRef メンバ

		public void OnCallback(ICallbackParam pParam)
		{
			// Copied into every callback, so the kicker learns of a Cancel at its next callback.
			pParam.Cancel = m_Cancel;
			switch (pParam.Event)
			{
				case EventState.E_ERROR:
					OnError(new MakeErrorEventArgs(pParam.ErrorCode));
					m_listener?.Stop();
					break;
				case EventState.E_WAIT_START:
					m_listener?.Reset();					
                    m_listener?.Wait();
					break;
				case EventState.E_WAIT_END:
					m_listener?.Stop();
					break;
				case EventState.E_PROGRESS:
					{
						m_listener?.Reset();
						int elapse = (int)m_param.ProcessWatch.ProcessWatch.ElapsedMilliseconds;
						int estTime = (int)pParam.TotalTime;
						m_param.ProcessWatch.TotalTime = estTime;
						// Elapsed is stored clamped to the estimate but the tick sends it
						// unclamped: 12000 ms elapsed with a 10000 ms estimate stores 10000 and
						// ticks (12000, 10000).
						m_param.ProcessWatch.ElapsedTime = elapse <= estTime ? elapse : estTime;
						OnTick(new MakeTickEventArgs(elapse, estTime));
                        m_listener?.Wait();
					}
					break;
				default:
					break;
			}
			
		}
		#endregion IPbeCallbackRef メンバ
	}
}

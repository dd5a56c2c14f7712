/*
 * Runs the frame-cut step through ImageGenerator, passing itself as the callback, and turns
 * generator callbacks into tick and error events of the base launcher. Progress timing lives in
 * the shared ProcessWatch: a callback reads the stopwatch and, when elapsed time has caught up
 * with the stored total, stretches the total so progress does not report completion early.
 */
using System;
using PrtpFrameCutter;

namespace PrtpIF
{
	/// <summary>
	/// ImageGeneratorを用いたクラス
	/// </summary>
	internal class FrameCutterLauncher : MoudleLauncherBase,IFrameCutCallbackRef
	{
		private ILauncherParamter m_param;
		private ImageGenerator m_generator;
		private int m_totalTime;

		public FrameCutterLauncher(ILauncherParamter param)
			: base()
		{
			m_param = param;
		}

		/// <summary>
		/// Exceptions from creation or Cut become an E_UNKNOWN error event; the method returns null
		/// in every case, so outcomes reach callers only through events.
		/// </summary>
		protected override ILauncherResault LaunchCore(bool IsWaitFor)
		{
			try
			{
				m_generator = ImageGenerator.CreateInstance();
				// FrameCutterLauncher前のEndイベントの経過時間が、総処理時間より大きくなることがあるので、応急処置
				m_totalTime = m_param.ProcessWatch.TotalTime;
				m_generator.Cut(m_param.FrameCutterXml, this);
			}
			catch (Exception)
			{
				OnError(new MakeErrorEventArgs((int)PrtpErrorKind.E_UNKNOWN));
			}
			return null;
		}

		protected override void CancelCore()
		{
			m_generator.Cancel();
		}

		#region IFrameCutCallbackRef メンバ
		public void OnCancel(IEventArgs Param)
		{
			{
				// FrameCutterLauncher前のEndイベントの経過時間が、総処理時間より大きくなることがあるので、応急処置
				int elapse = (int)m_param.ProcessWatch.ProcessWatch.ElapsedMilliseconds;
				// Stretching to elapse*100/99 keeps elapsed at about 99% of the total; for example
				// 9900 ms elapsed gives a total of 10000, and 5000 ms gives 5050 after integer
				// division.
				if (m_totalTime <= elapse)
				{
					m_totalTime = (elapse * 100) / 99;
					m_param.ProcessWatch.TotalTime = m_totalTime;
				}
				m_param.ProcessWatch.ElapsedTime = elapse;
				OnTick(new MakeTickEventArgs(elapse, m_totalTime));
			}
		}

		public void OnComplete(IEventArgs Param)
		{
			int elapse = (int)m_param.ProcessWatch.ProcessWatch.ElapsedMilliseconds;
			if (m_totalTime <= elapse)
			{
				m_totalTime = (elapse * 100) / 99;
				m_param.ProcessWatch.TotalTime = m_totalTime;
			}
			m_param.ProcessWatch.ElapsedTime = elapse;
			OnTick(new MakeTickEventArgs(elapse, m_totalTime));
		}

		/// <summary>
		/// Unlike the other callbacks, the total is not stretched here, so this tick may report
		/// elapsed above total.
		/// </summary>
		public void OnEnd(IEventArgs Param)
		{
            // FrameCutterLauncher前のEndイベントの経過時間が、総処理時間より大きくなることがあるので、応急処置
            int elapse = (int)m_param.ProcessWatch.ProcessWatch.ElapsedMilliseconds;

            m_param.ProcessWatch.ElapsedTime = elapse;            
			OnTick(new MakeTickEventArgs(elapse, m_totalTime));
		}

		public void OnError(IEventArgs Param)
		{
			// Passes on only the generator's error code; this resolves to the base OnError
			// overload, which handles dispatcher marshalling.
			OnError(new MakeErrorEventArgs(Param.ErrorCode));
		}

		public void OnStart(IEventArgs Param)
		{
			int elapse = (int)m_param.ProcessWatch.ProcessWatch.ElapsedMilliseconds;
			if (m_totalTime <= elapse)
			{
				m_totalTime = (elapse * 100) / 99;
				m_param.ProcessWatch.TotalTime = m_totalTime;
			}
			OnTick(new MakeTickEventArgs(elapse, m_totalTime));
		}
		#endregion IFrameCutCallbackRef メンバ
	}
}

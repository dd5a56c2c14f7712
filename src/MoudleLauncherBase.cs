/*
 * Defines the launcher kinds and the common base that runs a launcher and raises its start, tick,
 * error and completed events. Launch and Cancel delegate to overridable LaunchCore and CancelCore
 * hooks. When a Dispatcher has been set, an event raised off its thread is marshalled
 * synchronously onto it, so handlers run on the dispatcher thread; without one they run on the
 * raising thread.
 */
using System.Windows.Threading;

namespace PrtpIF
{
	/// <summary>
	/// ５種類の起動クラス
	/// </summary>
	internal enum LauncherEnum
	{
		/// <summary>
		/// The factory maps four of these values; ModeDetection has no case there.
		/// </summary>
		PbeKicker,
		MiddleTranslator,
		FrameCutter,
		TemplateSelector,
		ModeDetection
	}

	/// <summary>
	/// 実際の動作処理を実装したクラス
	/// </summary>
	internal abstract class MoudleLauncherBase : IMoudleLauncher
	{
		private Dispatcher m_dispatcher;

		public ILauncherResault Launch(bool IsWaitFor)
		{
			return LaunchCore(IsWaitFor);
		}

		protected virtual ILauncherResault LaunchCore(bool IsWaitFor)
		{
			// 各クラスで実装すべき処理
			return null;
		}

		public void Cancel()
		{
			// The flag is set before CancelCore, so IsCanceled already reads true while the
			// subclass is stopping its work.
			m_IsCanceled = true;
			CancelCore();
		}

		public void SetDispatcher(Dispatcher Dispatcher)
		{
			m_dispatcher = Dispatcher;
		}

		protected virtual void CancelCore()
		{
			// 各クラスで実装すべき中断処理
		}

		private bool m_IsCanceled = false;
		public bool IsCanceled
		{
			get { return m_IsCanceled; }
		}

		#region Event

		#region OnError
		private event MakeErrorEventHandler m_errorHandler;
		/// <summary>
		/// Handlers accumulate with +=; registering the same delegate twice makes it run twice per
		/// event.
		/// </summary>
		public void SetErrorHandler(MakeErrorEventHandler handler)
		{
			m_errorHandler += handler;
		}

		protected virtual void OnError(MakeErrorEventArgs e)
		{
			if (null == m_dispatcher)
			{
				if (null != m_errorHandler)
				{
					// Error info is published only when a handler is registered, and always before
					// that handler runs.
					e.WriteErrorInfo();
					m_errorHandler(this, e);
				}
			}
			else
			{
				if (m_dispatcher.CheckAccess())
				{
					if (null != m_errorHandler)
					{
						e.WriteErrorInfo();
						m_errorHandler(this, e);
					}
				}
				else
				{
					// Invoke blocks the caller until the dispatcher thread re-enters this method,
					// where CheckAccess is then true and the handler runs; Send is the highest
					// dispatcher priority.
					m_dispatcher.Invoke(DispatcherPriority.Send, new MakeErrorInvoke(OnError), e);
				}
			}		
		}
		#endregion

		#region OnTick
		private event MakeTickEventHandler m_tickHandler;
		public void SetTickHandler(MakeTickEventHandler handler)
		{
			m_tickHandler += handler;
		}

		protected virtual void OnTick(MakeTickEventArgs e)
		{
			if (null == m_dispatcher)
			{
				if (null != m_tickHandler)
				{
					m_tickHandler(this, e);
				}
			}
			else
			{
				if (m_dispatcher.CheckAccess())
				{
					if (null != m_tickHandler)
					{
						m_tickHandler(this, e);
					}
				}
				else
				{
					m_dispatcher.Invoke(DispatcherPriority.Send, new MakeTickInvoke(OnTick), e);
				}
			}
			
		}
		#endregion

		#region OnStart
		private event MakeStartEventHandler m_startHandler;		
		public void SetStartHandler(MakeStartEventHandler handler)
		{
			m_startHandler += handler;
		}

		protected virtual void OnStart(MakeStartEventArgs e)
		{
			if (null == m_dispatcher)
			{
				if (null != m_startHandler)
				{
					m_startHandler(this, e);
				}
			}
			else
			{
				if (m_dispatcher.CheckAccess())
				{
					if (null != m_startHandler)
					{
						m_startHandler(this, e);
					}
				}
				else
				{
					m_dispatcher.Invoke(DispatcherPriority.Send, new MakeStartInvoke(OnStart), e);
				}
			}			
		}
		#endregion

		#region OnCompleted
		private event MakeCompletedEventHandler m_completedHandler;
		public void SetCompletedHandler(MakeCompletedEventHandler handler)
		{
			m_completedHandler += handler;
		}

		protected virtual void OnCompleted(MakeCompletedEventArgs e)
		{
			if (null == m_dispatcher)
			{
				if (null != m_completedHandler)
				{
					m_completedHandler(this, e);
				}
			}
			else
			{
				if (m_dispatcher.CheckAccess())
				{
					if (null != m_completedHandler)
					{
						m_completedHandler(this, e);
					}
				}
				else
				{
					m_dispatcher.Invoke(DispatcherPriority.Send, new MakeCompletedInvoke(OnCompleted), e);
				}
			}
			
		}
		#endregion
		#endregion Event
	}
}

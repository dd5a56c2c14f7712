/*
 * Watchdog thread that raises WaitTimeout once and stops if, after Wait, the wait handle is not
 * signaled within the timeout, which is read in seconds from the registry with a 300 second
 * default. Wait opens the thread's stop gate; Stop opens the same gate, zeroes the timeout and
 * marks the listener stopped so the loop exits.
 */
using System;
using System.Threading;
using Microsoft.Win32;


namespace PrtpIF
{
    internal sealed class TimeoutListener
    {
        private ManualResetEvent m_waitHandle;
		private ManualResetEvent m_stopHandle;
        private TimeSpan m_waitTime = TimeSpan.Zero;
		private Thread m_thread;
		private bool m_IsStop;

		public TimeoutListener()
		{
			m_waitHandle = new ManualResetEvent(true);
			m_stopHandle = new ManualResetEvent(false);
			m_waitTime = TimeSpan.FromSeconds(GetTimeout());
		}

		public bool IsWaiting { get; private set; }

		public void Start()
		{
			if (m_thread == null)
			{
				m_thread = new Thread(Run);
				m_thread.SetApartmentState(ApartmentState.STA);
				m_thread.Priority = ThreadPriority.Normal;
			}
			m_IsStop = false;
			m_thread.Start();		
		}

		public void Stop()
		{
			m_IsStop = true;
			m_waitTime = TimeSpan.Zero;
			m_stopHandle.Set();
		}

		public event EventHandler WaitTimeout;

		public void Wait()
		{
			IsWaiting = true;
			m_stopHandle.Set();
		}

		public void Reset()
		{
			m_waitHandle.Set();
			// Set then Reset leaves the handle unsignaled, so the next timed wait in Run lasts the
			// full timeout; without a Reset the initially signaled handle would end the first wait
			// at once.
			m_waitHandle.Reset();
        }

		private void Run()
		{
            while(!m_stopHandle.WaitOne(0))
			{
				m_stopHandle.WaitOne();

				if (!m_waitHandle.WaitOne(m_waitTime))
				{
					if (!m_IsStop)
					{
						if (WaitTimeout != null)
						{
							WaitTimeout(this, EventArgs.Empty);
						}
						this.Stop();
						break;
					}
					
				}

				// Unless stopped, the gate is closed again so the loop blocks until the next Wait.
				if (!m_IsStop)
				{
					m_stopHandle.Reset();
				}
			}
		}

		int GetTimeout()
        {
            int time = 300;
            RegistryKey key = Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Sony Corporation\VRLP" );
            if( key != null )
            {
                object val = key.GetValue( "TimeOut" );
                if( val != null )
                {
                    time = int.Parse( val.ToString() );
                }
            }
            return time;
        }
    }
}

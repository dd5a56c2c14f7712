/*
 * Mutable timing record shared through ILauncherParamter.ProcessWatch: launchers read the
 * stopwatch, store the estimated total and the last elapsed time in milliseconds, and raise the
 * total when elapsed overtakes it.
 */
using System.Diagnostics;

namespace PrtpIF
{
	internal class MakeProcessWatcher
	{
		/// <summary>
		/// 総処理時間
		/// </summary>
		private int m_totalTime = 0;
		public int TotalTime
		{
			get { return m_totalTime; }
			set { m_totalTime = value; }
		}

		/// <summary>
		/// 経過時間
		/// </summary>
		private int m_elapsedTime = 0;
		public int ElapsedTime
		{
			get { return m_elapsedTime; }
			set { m_elapsedTime = value; }
		}

		/// <summary>
		/// stopwatch
		/// </summary>
		private Stopwatch m_processWatch = new Stopwatch();
		public Stopwatch ProcessWatch
		{
			get { return m_processWatch; }
			set { m_processWatch = value; }
		}
	}
}

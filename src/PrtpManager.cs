/*
 * COM-visible entry point registered under a fixed class id and ProgId; it forwards each request
 * to a single PrtpAdapter and relays the adapter's events to one optional IPrtpCallBack. Make
 * starts generation; start, tick, completion and error notices then arrive through the adapter
 * handlers wired in the constructor, and each is dropped silently while no callback is set. Mode
 * detection uses a ModeManager created on first use, whose Detected event also goes to the
 * callback.
 */
using System;
using System.Runtime.InteropServices;
using PrtpModeDetection;

namespace PrtpIF
{
	/// <summary>
	/// Ｃ＃用のクラスから使用するためのインターフェース
	/// </summary>
	[Guid("88AE85F0-F76F-40de-9905-108DACFF1988")]
	[ProgId("Prtp.PrtpManager")]
	[ClassInterface(ClassInterfaceType.None)]
	public class PrtpManager : IPrtpManager
	{
		private IPrtpCallBack m_callback;
		private PrtpAdapter m_adapter;

		/// <summary>
		/// Handlers are attached once here for the adapter's lifetime; start and completion each
		/// arrive through two events, and both routes reach the same callback methods.
		/// </summary>
		public PrtpManager()
		{
			
			m_adapter = new PrtpAdapter();
			m_adapter.MakeStart += new MakeStartEventHandler(OnMakeStart);
			m_adapter.MakeCompleted += new MakeCompletedEventHandler(OnMakeCompleted);
			m_adapter.MakeError += new MakeErrorEventHandler(OnMakeError);

			m_adapter.ProgressStart += new EventHandler(m_adapter_ProgressStart);
			m_adapter.TickEvent += new PrtpAdapter.TickEventHandler(m_adapter_TickEvent);
			m_adapter.Completed += new PrtpAdapter.CompletedHandler(m_adapter_Completed);
		}

		void m_adapter_Completed(string vmp, string prtp)
		{
			if (m_callback != null)
			{
				m_callback.MakeCompleted(vmp, prtp);
			}	
		}

		void m_adapter_ProgressStart(object sender, EventArgs e)
		{
			if (m_callback != null)
			{
				m_callback.MakeStart();
			}
		}

		void m_adapter_TickEvent(int elapsed, int estimate)
		{
			if (m_callback != null)
			{
				m_callback.MakeTick(elapsed, estimate);
			}	
		}

		private void OnMakeError(object sender, MakeErrorEventArgs e)
		{
			if (m_callback != null)
			{
				m_callback.MakeError(e.ErrorCode);
			}		
		}

		private void OnMakeCompleted(object sender, MakeCompletedEventArgs e)
		{
			if (m_callback != null)
			{
                m_callback.MakeCompleted(e.VMP, e.PRTP);
			}		
		}

		private void OnMakeTick(object sender, MakeTickEventArgs e)
		{
			if (m_callback != null)
			{
                if (e.Elapse > e.Total)
                {
                    e.Total = Convert.ToInt32(Math.Ceiling(100.0d * e.Elapse / 99));
                }

                m_callback.MakeTick(e.Elapse, e.Total);
            }
		}

		private void OnMakeStart(object sender, MakeStartEventArgs e)
		{
			if (m_callback != null)
			{
				m_callback.MakeStart();
			}		
		}


		

		#region IPrtpManager メンバ

		/// <summary>
		/// Replaces any earlier callback; only one is held, and setting null has the same effect as
		/// RemoveCallback.
		/// </summary>
		public void SetCallback(IPrtpCallBack callback)
		{
			m_callback = callback;
		}

		public void RemoveCallback()
		{
			// Clearing the reference stops all further notices, including Detected, since each
			// relaying handler checks m_callback first.
			if (null != m_callback)
			{
                m_callback = null;
			}
		}

		public void Cancel()
		{
			m_adapter.Cancel();
		}

		public void Make(string[] list, string outputDir, int templateID, string bgmPath)
		{
            // Outcomes of the generation are reported through the callback events wired in the
            // constructor.
            m_adapter.MakeAsync(list, outputDir, templateID, bgmPath);
		}

		public void SetLanguage(string lang)
		{
			m_adapter.SetLanguage(lang);
		}

		public string GetProperty(int ID, PrtpProperty property)
		{
			return m_adapter.GetTemplateProperty(ID, property);
		}

		public int[] ValidTemplateIdList
		{
			get 
			{
				return m_adapter.ValidTemplateIdList;
			}
			
		}

		public void SetTitle(string str, TitleType titleType, int templateID)
		{
			m_adapter.SetTitle(str, titleType, templateID);
		}

		public void SetDuration(int totalMillisecond)
		{
			m_adapter.SetDuration(totalMillisecond);
		}

		public TitleType[] GetValidTitleType(int templateID)
		{
			return m_adapter.GetValidTitleType(templateID);
		}

		public MakeType TimelineMakeType
		{
			get
			{
				return m_adapter.TimelineMakeType;
			}
			set
			{
				m_adapter.TimelineMakeType = value;
			}
		}

		public OrderType MaterialOrderType
		{
			get
			{
				return m_adapter.MaterialOrderType;
			}
			set
			{
				m_adapter.MaterialOrderType = value;
			}
		}

		public DurationType TimelineDurationType
		{
			get
			{
				return m_adapter.TimelineDurationType;
			}
			set
			{
				m_adapter.TimelineDurationType = value;
			}
		}

		public void LoadPrtp(string prtp)
		{
			m_adapter.LoadPrtp(prtp);
		}

		public string GetPrtpProperty(PrtpProperty property)
		{
			return m_adapter.GetPrtpProperty(property);
		}

		public int GetVMSEdition()
		{
			return m_adapter.GetVMSEdition();
		}

		#endregion
        #region DetectionCallback
        private ModeManager _modeManager;

        /// <summary>
        /// Each detection call goes through PrtpMode, so the first one creates the ModeManager and
        /// hooks its Detected event.
        /// </summary>
        public void AnimationDetection()
        {
            PrtpMode.AnimationDetection();
        }

        public void ModeDetection()
        {
            PrtpMode.ModeDetection();
        }

        public int GetMode()
        {
            return PrtpMode.GetMode();

        }

        /// <summary>
        /// 検出モード管理クラス
        /// </summary>
        private ModeManager PrtpMode
        { 
            get{
                // Lazy creation attaches the Detected handler exactly once; the lambda reads
                // m_callback at event time, so a callback set or removed later still applies.
                if (null == _modeManager)
                {
                    _modeManager = new ModeManager();
                    _modeManager.Detected += new ModeManager.DetectedEventHandler(
                        (index, canAnimation) => { if (m_callback != null) m_callback.Detected(index, canAnimation); });
                }
                return _modeManager;
            }
        }
        #endregion


	}
}

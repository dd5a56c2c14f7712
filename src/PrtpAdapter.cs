/*
 * Connects the manager's requests to the launchers and modules. SetLanguage runs the template
 * selector and keeps its template manager. The template methods look templates up through that
 * manager and throw HRESULT errors when no language is set or an ID is unknown. MakeAsync checks
 * its inputs, sets the shared output paths in PrtpIFEnvironment, then runs PbeKicker,
 * MiddleTranslator and, when needed, FrameCutter one after another on a worker thread. Each make
 * has its own MakeState, which Cancel and every launcher handler share, so that nothing is
 * reported after an error or cancel. A successful make or LoadPrtp sets the prtp path that
 * GetPrtpProperty reads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using PrtpTemplate;

namespace PrtpIF
{
	/// <summary>
	/// PrtpManagerの要求を各ランチャーとモジュールにつなぐ
	/// </summary>
	internal class PrtpAdapter
	{
		#region delegate
		/// <summary>制作中通知</summary>
		public delegate void TickEventHandler(int elapsed, int estimate);
		/// <summary>制作完了通知</summary>
		public delegate void CompletedHandler(string vmp, string prtp);
		#endregion delegate

		#region event
		public event MakeStartEventHandler MakeStart;
		public event MakeCompletedEventHandler MakeCompleted;
		public event MakeErrorEventHandler MakeError;
		public event EventHandler ProgressStart;
		public event TickEventHandler TickEvent;
		public event CompletedHandler Completed;
		#endregion event

		#region fields
		/// <summary>テンプレートが見つからない</summary>
		private const int TEMPLATE_NOT_FOUND = 0x00006001;
		/// <summary>出力先が空、または見つからない</summary>
		private const int OUTPUT_NOT_FOUND = 0x00006002;
		private string m_lang = null;
		private IPrtpTemplateManager m_templateManager = null;
		/// <summary>
		/// Holds the HR from the last SetLanguage; a failed value makes ValidTemplateIdList throw
		/// even when a language is set.
		/// </summary>
		private int m_hr = HRESULT.S_OK;
		/// <summary>
		/// Stays -1 until SetDuration is called, and is passed unchanged into the builder
		/// parameters of every later make.
		/// </summary>
		private int m_duration = -1;
		/// <summary>
		/// Set by LoadPrtp or by a make that reached its end; GetPrtpProperty throws while it is
		/// null.
		/// </summary>
		private string m_prtpPath = null;
		/// <summary>
		/// Holds the state of the latest make only, so Cancel reaches that make; worker threads of
		/// earlier makes keep their own state object.
		/// </summary>
		private MakeState m_make = null;
		#endregion fields

		#region property
		public MakeType TimelineMakeType { get; set; }
		public OrderType MaterialOrderType { get; set; }
		public DurationType TimelineDurationType { get; set; }

		/// <summary>
		/// 設定した言語で利用可能なテンプレートIDリスト
		/// </summary>
		public int[] ValidTemplateIdList
		{
			get
			{
				// An empty ID list is treated the same as no language or a failed load.
				if (null == m_lang || HRESULT.FAILD(m_hr) || 0 == m_templateManager.TemplateIdList.Length)
				{
					HRESULT.Make(ErrorMap.NO_VME_LIST).Throw();
				}
				return m_templateManager.TemplateIdList;
			}
		}
		#endregion property

		#region テンプレート
		/// <summary>
		/// 言語を設定し、その言語のテンプレートを読み込む
		/// </summary>
		public void SetLanguage(string lang)
		{
			m_lang = lang;
			// m_lang is set before the launch, so a failed load still counts as a set language;
			// only m_hr records the failure.
			ILauncherResault result = MoudleLauncherFactory.Create(LauncherEnum.TemplateSelector, new LauncherParamter(lang)).Launch(true);
			m_templateManager = result.TemplateManager;
			m_hr = result.HR;
		}

		public string GetTemplateProperty(int id, PrtpProperty property)
		{
			IPrtpTemplate template = FindTemplate(id, ErrorMap.NOT_SET_LANG_40, ErrorMap.TEMPLATEID_NOT_IN_LIST_4);
			// The template lookup runs first, so a missing language or unknown ID is reported
			// before an undefined enum value.
			if (!Enum.IsDefined(typeof(PrtpProperty), property))
			{
				HRESULT.Make(ErrorMap.VALUE_NOT_IN_ENUM_PROPERTY).Throw();
			}
			return template.GetProperty(property.ToString());
		}

		public TitleType[] GetValidTitleType(int templateID)
		{
			IPrtpTemplate template = FindTemplate(templateID, ErrorMap.NOT_SET_LANG_70, ErrorMap.TEMPLATEID_NOT_IN_LIST_7);
			// Parses each title entry's Type string into TitleType; Enum.Parse throws if an
			// entry's name is not in the enum.
			return template.Select(o => (TitleType)Enum.Parse(typeof(TitleType), o.Type)).ToArray();
		}

		/// <summary>
		/// テンプレートのタイトルを設定する(次のMakeで使う)
		/// </summary>
		public void SetTitle(string text, TitleType titleType, int templateID)
		{
			IPrtpTemplate template = FindTemplate(templateID, ErrorMap.NOT_SET_LANG_80, ErrorMap.TEMPLATEID_NOT_IN_LIST_8);
			if (!Enum.IsDefined(typeof(TitleType), titleType))
			{
				HRESULT.Make(ErrorMap.VALUE_NOT_IN_ENUM_TITLETYPE).Throw();
			}
			// Every title of the matching type gets the same text; if none match, nothing changes
			// and no error is raised.
			foreach (PrtpTitle title in template.Where(o => o.Type == titleType.ToString()))
			{
				title.Text = text;
			}
		}

		public void SetDuration(int totalMillisecond)
		{
			m_duration = totalMillisecond;
		}

		/// <summary>
		/// 言語未設定、またはリストに無いIDならエラーを投げる
		/// </summary>
		private IPrtpTemplate FindTemplate(int id, ErrorMap notSetLang, ErrorMap notInList)
		{
			// Callers pass their own error codes, so the thrown code tells which public method
			// failed.
			if (null == m_lang)
			{
				HRESULT.Make(notSetLang).Throw();
			}
			IPrtpTemplate template = m_templateManager.GetTemplate(id);
			if (null == template)
			{
				HRESULT.Make(notInList).Throw();
			}
			return template;
		}
		#endregion テンプレート

		#region Make
		/// <summary>
		/// 1回の制作の状態。前の制作の残りの通知が次の制作に混ざらないよう制作ごとに持つ
		/// </summary>
		private class MakeState
		{
			public bool Canceled { get; set; }
			public bool Failed { get; set; }
			/// <summary>実行中のランチャー</summary>
			public IMoudleLauncher Running { get; set; }
			/// <summary>エラーかキャンセルで止めたか</summary>
			public bool IsStopped
			{
				get { return Failed || Canceled; }
			}
		}

		/// <summary>
		/// 制作をワーカースレッドで始める
		/// </summary>
		public void MakeAsync(string[] list, string outputDir, int templateID, string bgmPath)
		{
			// The state is created and published before validation, so even input errors go
			// through this make's state.
			MakeState make = new MakeState();
			m_make = make;
			// Unlike FindTemplate, input problems here are not thrown; they are raised as
			// MakeError on the calling thread before any thread starts.
			IPrtpTemplate template = (null == m_templateManager) ? null : m_templateManager.GetTemplate(templateID);
			if (null == template)
			{
				RaiseError(make, TEMPLATE_NOT_FOUND);
				return;
			}
			if (String.IsNullOrEmpty(outputDir) || !Directory.Exists(outputDir))
			{
				RaiseError(make, OUTPUT_NOT_FOUND);
				return;
			}
			// The base name for the .vmp and .prtp files comes from the local time down to the
			// second.
			string name = DateTime.Now.ToString("yyyyMMddHHmmss");
			PrtpIFEnvironment.VMPPath = Path.Combine(outputDir, name + ".vmp");
			PrtpIFEnvironment.PrtpPath = Path.Combine(outputDir, name + ".prtp");
			// PlayList.xml and FrameCutter.xml have fixed names, so each make into the same
			// directory writes over them.
			PrtpIFEnvironment.PlayListPath = Path.Combine(outputDir, "PlayList.xml");
			PrtpIFEnvironment.FrameCutterXml = Path.Combine(outputDir, "FrameCutter.xml");

			IXmlBuilderParamter param = new XmlBuilderParamter(list, template, bgmPath, PrtpIFEnvironment.VMPPath, m_lang,
				TimelineMakeType, MaterialOrderType, TimelineDurationType, m_duration);
			// Any exception in the pipeline is reported as E_UNKNOWN through this make's state; it
			// is dropped if the make was already stopped.
			new Thread(() =>
			{
				try
				{
					Make(make, list, templateID, param);
				}
				catch (Exception)
				{
					RaiseError(make, (int)PrtpErrorKind.E_UNKNOWN);
				}
			}).Start();
		}

		/// <summary>
		/// 実行中の制作を中断する
		/// </summary>
		public void Cancel()
		{
			MakeState make = m_make;
			if (null == make)
			{
				return;
			}
			// Canceled is set before the launcher is cancelled, so handlers already ignore its
			// notifications; Running is read once because the worker clears it after each launch.
			make.Canceled = true;
			IMoudleLauncher running = make.Running;
			if (null != running)
			{
				running.Cancel();
			}
		}

		/// <summary>
		/// PlayList.xml作成、PbeKicker、MiddleTranslator、FrameCutterの順に実行する
		/// </summary>
		private void Make(MakeState make, string[] list, int templateID, IXmlBuilderParamter param)
		{
			Stream playList;
			// The playlist is saved to disk and also kept in memory, and the stream is handed to
			// PbeKicker.
			IXmlBuilder builder = XmlBuilderCenter.CreateBuilder(BuilderType.PlayList, param);
			builder.Build();
			builder.Save(PrtpIFEnvironment.PlayListPath);
			builder.SaveToMemory(out playList);

			MakeProcessWatcher watcher = new MakeProcessWatcher();
			// The estimate comes from stored timings, and the first tick reports 0 elapsed out of
			// that total.
			watcher.TotalTime = (int)ProgressDataStore.GetEstimateTime(list, list.Length);
			watcher.ProcessWatch.Start();
			if (!make.IsStopped && null != ProgressStart)
			{
				ProgressStart(this, EventArgs.Empty);
			}
			OnTick(make, new MakeTickEventArgs(0, watcher.TotalTime));

			Stopwatch stage = Stopwatch.StartNew();
			ILauncherResault result = Launch(make, LauncherEnum.PbeKicker, new LauncherParamter(String.Empty, param.Bgm, playList, watcher));
			// Each stage's timing is recorded only if the make was not stopped during that stage.
			if (make.IsStopped)
			{
				return;
			}
			ProgressDataStore.AddShakeData(list, stage.ElapsedMilliseconds, templateID);

			stage.Restart();
			// MiddleTranslator takes the DRP XML stream produced by PbeKicker's result.
			result = Launch(make, LauncherEnum.MiddleTranslator,
				new LauncherParamter(PrtpIFEnvironment.VMPPath, m_templateManager.GuidelinePath, PrtpIFEnvironment.PrtpPath, result.DrpXmlStream));
			if (make.IsStopped)
			{
				return;
			}
			ProgressDataStore.AddTranslateData(PrtpIFEnvironment.VMPPath, PrtpIFEnvironment.PrtpPath, stage.ElapsedMilliseconds);

			// FrameCutter runs only when the translator's result asks for it.
			if (result.IsBuildFramCutterXml)
			{
				stage.Restart();
				Launch(make, LauncherEnum.FrameCutter, new LauncherParamter(String.Empty, PrtpIFEnvironment.FrameCutterXml, watcher));
				if (make.IsStopped)
				{
					return;
				}
				ProgressDataStore.AddFramuCutData(PrtpIFEnvironment.FrameCutterXml, stage.ElapsedMilliseconds);
			}

			// This point is reached only when every check since launch saw no stop; Completed
			// itself is not filtered by IsStopped.
			m_prtpPath = PrtpIFEnvironment.PrtpPath;
			if (null != Completed)
			{
				Completed(PrtpIFEnvironment.VMPPath, PrtpIFEnvironment.PrtpPath);
			}
		}

		/// <summary>
		/// ランチャーを作り、この制作のハンドラを設定して同期実行する
		/// </summary>
		private ILauncherResault Launch(MakeState make, LauncherEnum kind, ILauncherParamter param)
		{
			// Every handler captures this make's state, so late notifications from an older make
			// are filtered by that make's own flags.
			IMoudleLauncher launcher = MoudleLauncherFactory.Create(kind, param);
			launcher.SetErrorHandler((sender, e) => OnMakeError(make, sender, e));
			launcher.SetTickHandler((sender, e) => OnTick(make, e));
			launcher.SetStartHandler((sender, e) =>
			{
				if (!make.IsStopped && null != MakeStart)
				{
					MakeStart(sender, e);
				}
			});
			launcher.SetCompletedHandler((sender, e) =>
			{
				if (!make.IsStopped && null != MakeCompleted)
				{
					MakeCompleted(sender, e);
				}
			});
			// Running is set only for the length of the synchronous launch, which is when Cancel
			// can forward to it.
			make.Running = launcher;
			ILauncherResault result = launcher.Launch(true);
			make.Running = null;
			return result;
		}
		#endregion Make

		#region 制作の通知
		/// <summary>
		/// 制作エラー。止めた後は何も通知しない
		/// </summary>
		private void OnMakeError(MakeState make, object sender, MakeErrorEventArgs e)
		{
			// Only the first error is reported; Failed is set before the event, so errors raised
			// from handlers are ignored.
			if (make.IsStopped)
			{
				return;
			}
			make.Failed = true;
			if (null != MakeError)
			{
				MakeError(sender, e);
			}
		}

		/// <summary>
		/// アダプタ自身のエラーをMoudleLauncherBase.OnErrorと同じ手順で通知する
		/// </summary>
		private void RaiseError(MakeState make, int errorCode)
		{
			MakeErrorEventArgs e = new MakeErrorEventArgs(errorCode);
			// The error details are written before the event is raised.
			e.WriteErrorInfo();
			OnMakeError(make, this, e);
		}

		private void OnTick(MakeState make, MakeTickEventArgs e)
		{
			if (!make.IsStopped && null != TickEvent)
			{
				TickEvent(e.Elapse, e.Total);
			}
		}
		#endregion 制作の通知

		#region prtpとエディション
		public void LoadPrtp(string prtp)
		{
			if (null == m_lang)
			{
				HRESULT.Make(ErrorMap.NOT_SET_LANG_41).Throw();
			}
			if (!File.Exists(prtp))
			{
				HRESULT.Make(ErrorMap.PRTP_FILE_NOT_EXIST).Throw();
			}
			m_prtpPath = prtp;
		}

		/// <summary>
		/// prtpの属性、無ければそのテンプレートのプロパティ
		/// </summary>
		public string GetPrtpProperty(PrtpProperty property)
		{
			if (null == m_prtpPath)
			{
				HRESULT.Make(ErrorMap.MUST_HAS_PRTP_FILE).Throw();
			}
			// The file is reloaded on every call; the attribute is looked up by the enum member's
			// name.
			XElement prtp = XElement.Load(m_prtpPath);
			XAttribute attr = prtp.Attribute(property.ToString());
			if (null != attr)
			{
				return attr.Value;
			}
			// Falls back to the template named by the TemplateID attribute; the explicit int cast
			// throws if that attribute is absent.
			IPrtpTemplate template = m_templateManager.GetTemplate((int)prtp.Attribute("TemplateID"));
			return (null == template) ? String.Empty : template.GetProperty(property.ToString());
		}

		/// <summary>
		/// 0:デラックス 1:コンパクト
		/// </summary>
		public int GetVMSEdition()
		{
			// Uses the guideline path of a new manager instance, not m_templateManager, so no
			// language needs to be set.
			string[] pgx = Directory.GetFiles(PrtpTemplateManagerFactory.CreateInstance().GuidelinePath, "*.pgx");
			if (0 == pgx.Length)
			{
				HRESULT.Make(ErrorMap.PGX_FILE_NOT_EXIST).Throw();
			}
			// The file name is compared exactly, so only a file named "Deluxe.pgx" with that
			// casing gives 0.
			return pgx.Any(o => Path.GetFileName(o) == "Deluxe.pgx") ? 0 : 1;
		}
		#endregion prtpとエディション
	}
}

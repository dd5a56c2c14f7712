/*
 * Drives a PrtpManager from the command line the way a host would. It turns the arguments into
 * manager settings and a material list, then prints the templates and title types. It then starts
 * Make and blocks on m_done until MakeCompleted or MakeError sets it. MakeCompleted leaves the
 * prtp path in m_prtp, which Run then loads to print its properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using PrtpIF;

namespace PrtpExample
{
	/// <summary>
	/// ホストアプリの代わりにPrtpManagerの各機能を呼び出す例
	/// </summary>
	internal class Program : IPrtpCallBack
	{
		#region fields
		private const string USAGE = "usage: PrtpExample.exe LANG TEMPLATE_ID OUTPUT_DIR MATERIAL... [--title TEXT] [--bgm FILE] [--order NAME] [--make NAME] [--duration-type NAME] [--duration MS] [--cancel]";
		private IPrtpManager m_manager = new PrtpManager();
		private ManualResetEvent m_done = new ManualResetEvent(false);
		private bool m_cancel = false;
		private int m_ticks = 0;
		private string m_prtp = null;
		#endregion fields

		private static int Main(string[] args)
		{
			// LANG, TEMPLATE_ID and OUTPUT_DIR are required, plus at least one more argument;
			// fewer prints the usage and exits with 2.
			if (args.Length < 4)
			{
				Console.WriteLine(USAGE);
				return 2;
			}
			new Program().Run(args);
			// 制作後もTimeoutListenerのスレッドが待ち続けることがあるので、ホストの終了と同じく止める
			Environment.Exit(0);
			return 0;
		}

		/// <summary>
		/// ホストの1呼び出しを実行し、COMExceptionならHRESULTとメッセージを表示して続ける
		/// </summary>
		private static void Call(Action call)
		{
			try
			{
				call();
			}
			catch (COMException e)
			{
				Console.WriteLine("COMException 0x{0:X8}: {1}", e.ErrorCode, e.Message);
			}
		}

		private void Run(string[] args)
		{
			string lang = args[0];
			int templateID = int.Parse(args[1]);
			string outputDir = args[2];
			List<string> materials = new List<string>();
			string title = null;
			string bgm = String.Empty;
			// Each option takes the argument after it through ++i, and any other argument is a
			// material path, so materials and options may be mixed. Enum.Parse throws on a name
			// that is not a member.
			for (int i = 3; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--title": title = args[++i]; break;
					case "--bgm": bgm = args[++i]; break;
					case "--order": m_manager.MaterialOrderType = (OrderType)Enum.Parse(typeof(OrderType), args[++i]); break;
					case "--make": m_manager.TimelineMakeType = (MakeType)Enum.Parse(typeof(MakeType), args[++i]); break;
					case "--duration-type": m_manager.TimelineDurationType = (DurationType)Enum.Parse(typeof(DurationType), args[++i]); break;
					case "--duration": m_manager.SetDuration(int.Parse(args[++i])); break;
					case "--cancel": m_cancel = true; break;
					default: materials.Add(args[i]); break;
				}
			}

			// The callback is registered before Make so that MakeStart and the ticks reach this
			// object.
			m_manager.SetCallback(this);
			m_manager.SetLanguage(lang);
			Call(() =>
			{
				foreach (int id in m_manager.ValidTemplateIdList)
				{
					Console.WriteLine("template {0}: {1}", id, m_manager.GetProperty(id, PrtpProperty.TemplateName));
				}
			});
			Call(() => Console.WriteLine("title types of {0}: {1}", templateID, String.Join(", ", m_manager.GetValidTitleType(templateID))));
			if (null != title)
			{
				Call(() => m_manager.SetTitle(title, TitleType.MainTitle, templateID));
			}

			m_manager.Make(materials.ToArray(), outputDir, templateID, bgm);
			if (m_cancel)
			{
				// A canceled Make may end with neither MakeCompleted nor MakeError, so this wait
				// is bounded to five seconds.
				if (!m_done.WaitOne(TimeSpan.FromSeconds(5)))
				{
					Console.WriteLine("canceled: no MakeCompleted came");
				}
			}
			else
			{
				m_done.WaitOne();
			}

			// Only MakeCompleted writes m_prtp, so after an error or a cancel it stays null and
			// this step is skipped.
			if (null != m_prtp)
			{
				Call(() =>
				{
					m_manager.LoadPrtp(m_prtp);
					foreach (PrtpProperty property in Enum.GetValues(typeof(PrtpProperty)))
					{
						Console.WriteLine("prtp {0}: {1}", property, m_manager.GetPrtpProperty(property));
					}
				});
			}
			// Any edition value other than 0 is printed as Compact.
			Call(() => Console.WriteLine("edition: {0}", m_manager.GetVMSEdition() == 0 ? "0 (Deluxe)" : "1 (Compact)"));
			m_manager.ModeDetection();
			m_manager.AnimationDetection();
			Console.WriteLine("mode: {0}", m_manager.GetMode());
		}

		#region IPrtpCallBack メンバ
		public void MakeStart()
		{
			Console.WriteLine("MakeStart");
		}

		public void MakeTick(int elapse, int total)
		{
			Console.WriteLine("MakeTick {0} / {1}", elapse, total);
			// The && skips the increment when m_cancel is false, so ticks are counted only in
			// cancel mode; the second tick triggers Cancel.
			if (m_cancel && 2 == ++m_ticks)
			{
				Console.WriteLine("Cancel");
				m_manager.Cancel();
			}
		}

		public void MakeCompleted(string vmp, string prtp)
		{
			Console.WriteLine("MakeCompleted {0} {1}", vmp, prtp);
			m_prtp = prtp;
			m_done.Set();
		}

		public void MakeError(int errorCode)
		{
			Console.WriteLine("MakeError 0x{0:X4}", errorCode);
			m_done.Set();
		}

		public void Detected(int modeIndex, bool isAnimation)
		{
			Console.WriteLine("Detected {0} {1}", modeIndex, isAnimation);
		}
		#endregion IPrtpCallBack メンバ
	}
}

/*
 * Loads the guideline, searches templates for the parameter's language, and returns the manager
 * with the search's result code instead of raising an error event.
 */
using PrtpTemplate;

namespace PrtpIF
{
	/// <summary>
	/// テンプレートセレクタ用のクラス
	/// </summary>
	internal class TemplateSelectorLauncher : MoudleLauncherBase
	{
		private ILauncherParamter m_param;

		public TemplateSelectorLauncher(ILauncherParamter param)
		{
			m_param = param;
		}

		protected override ILauncherResault LaunchCore(bool IsWaitFor)
		{
			// 動作主体
			IPrtpTemplateManager manager = PrtpTemplateManagerFactory.CreateInstance();
			manager.LoadGuideline();
			int hr = manager.SearchTemplate(m_param.Lang);
			return new LauncherResault(manager, hr);
		}
	}
}

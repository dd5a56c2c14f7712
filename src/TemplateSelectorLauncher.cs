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
			IPrtpTemplateManager manager = null;
			manager = PrtpTemplateManagerFactory.CreateInstance();
			manager.LoadGuideline();
			int templateId = manager.SearchTemplate(m_param.Lang);
			ILauncherResault result = new LauncherResault(manager, templateId);
			return result;
		}
	}
}

/*
 * Builds the launcher for a LauncherEnum value, each given the same parameter object;
 * ModeDetection and any unlisted value hit the default branch and return null, so callers must
 * check the result.
 */
namespace PrtpIF
{
	/// <summary>
	/// 各Launcherクラスのインスタンスを生成する
	/// </summary>
	internal static class MoudleLauncherFactory
	{
		internal static IMoudleLauncher Create(LauncherEnum enu, ILauncherParamter param)
		{
			IMoudleLauncher launcher = null;
			switch (enu)
			{
				case LauncherEnum.PbeKicker:
					launcher = new PbeKickerLauncher(param);
					break;
				case LauncherEnum.MiddleTranslator:
					launcher = new MiddleTranslatorLauncher(param);
					break;
				case LauncherEnum.FrameCutter:
					launcher = new FrameCutterLauncher(param);
					break;
				case LauncherEnum.TemplateSelector:
					launcher = new TemplateSelectorLauncher(param);
					break;
				default:
					break;
			}
			return launcher;
		}
	}
}

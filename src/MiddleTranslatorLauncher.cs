/*
 * Runs the middle translation step for a launch. It creates a translator from the factory and
 * passes it the DRP XML streams, the guideline path and the prtp path from its parameter object.
 * Failures are reported through OnError. It returns a result carrying the flag the translator set
 * through its ref argument.
 */
using System;
using System.IO;
using System.Windows.Threading;
using System.Windows;
using PrtpMiddleTranslator; 

namespace PrtpIF
{
    /// <summary>
    ///  MiddleTranslator実行
    /// </summary>
    class MiddleTranslatorLauncher : MoudleLauncherBase
    {
        ILauncherParamter  m_param=null;
        IMiddleTranslator m_translator =null;

        /// <summary>
        /// コンストラクタ。依存リソース
        /// </summary>
        public MiddleTranslatorLauncher(ILauncherParamter  param )
        {
            m_param = param;
        }

        /// <summary>
        /// Launcerコア　
        /// </summary>
        protected override ILauncherResault LaunchCore(bool IsWaitFor)
        {
            int hr = HRESULT.S_OK;
            bool IsFrameCutExe = false;
            try
            {
                m_translator = MiddleTranslatorFactory.Create();

            hr = m_translator.Translate(
            m_param.DrpXmlStream
            ,m_param.GuidelinePath
            , m_param.PrtpPath
            , ref IsFrameCutExe);

            }
            catch (Exception)
            {
                this.OnError(new MakeErrorEventArgs((int)PrtpErrorKind.E_UNKNOWN));
            }

            // If Translate threw, hr is still S_OK, so only the E_UNKNOWN error is raised; a
            // non-S_OK return value instead raises an error carrying that code.
            if(hr != HRESULT.S_OK)
            {
                this.OnError(new MakeErrorEventArgs(hr));
            }

            // A result is returned even after an error; IsFrameCutExe stays false unless Translate
            // set it.
            return new LauncherResault( IsFrameCutExe);
        }

    }
}

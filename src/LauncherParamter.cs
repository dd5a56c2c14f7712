/*
 * Holds the inputs for one module launch as read-only values. Each of the four constructors fills
 * only the fields one kind of run needs: language only, a PbeKicker playlist run, a frame-cut run,
 * or a middle translation. Every string it does not set stays String.Empty, and the streams and
 * watcher it does not set stay null. Launchers read the values back through the ILauncherParamter
 * getters.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PrtpIF
{
    /// <summary>
    /// Launchパラメータ
    /// </summary>
    class LauncherParamter : ILauncherParamter
    {
        # region private
        /// <summary>
        /// Every string field starts as String.Empty, so a getter for a value the chosen
        /// constructor did not set returns empty text rather than null.
        /// </summary>
        private string m_vmpPath = String.Empty;
        private string m_guidlinePath = String.Empty;
        private string m_prtpPath = String.Empty;
        private string m_frameCutterPath = String.Empty;
        private string m_frameCutterXml = String.Empty;
        private string m_pbeKickerPath = String.Empty;
        private string m_lang  = String.Empty;
        /// <summary>
        /// The stream, the stream list and the watcher have no meaningful default; they remain null
        /// unless the matching constructor supplies them.
        /// </summary>
        private Stream m_PlayListStream;
        private IList<Stream> m_drpXmlStream;
        private string m_bgmPath = String.Empty;
        private MakeProcessWatcher m_processWatch = null;
        #endregion private

        #region constructor

        //言語自動
        public LauncherParamter(string lang)
        {
            // Only the language is set here; every path getter returns empty text.
            this.m_lang = lang;
        }

        //PbeKicker
        public LauncherParamter
        (
        string pbeKickerPath
        ,string bgmPath
        ,Stream playListStream
        ,MakeProcessWatcher processWatcher
        )
        {
            // The language stays empty in this and the other non-language constructors.
            this.m_pbeKickerPath = pbeKickerPath;
            this.m_PlayListStream = playListStream;
            this.m_bgmPath = bgmPath;
            m_processWatch = processWatcher;
        }
        
        //Framecut生成
        public LauncherParamter
        (
        string frameCutterPath
        ,string frameCutterXml
         ,MakeProcessWatcher processWatcher
        )
        {
            // The frame-cutter XML is kept as a string, unlike the playlist and DRP data, which
            // are held as streams.
            this.m_frameCutterPath = frameCutterPath;
            this.m_frameCutterXml = frameCutterXml;
            m_processWatch = processWatcher;
        }


        //Translator　
        public LauncherParamter
        ( 
        string vmpPath
        , string guidlinePath
        , string prtpPath
        , IList<Stream> drpXmlStream
        )
        {
            // The stream list is stored by reference, so later changes the caller makes to that
            // list show through DrpXmlStream.
            this.m_vmpPath = vmpPath;
            this.m_guidlinePath = guidlinePath;
            this.m_prtpPath = prtpPath;
            this.m_drpXmlStream = drpXmlStream;
        }
        #endregion constructor

        #region ILauncherParamter メンバ

        public string VMPPath
        {
            get { return m_vmpPath; }
        }

        public string GuidelinePath
        {
            get { return m_guidlinePath; }
        }

        public string PrtpPath
        {
            get { return m_prtpPath; }
        }

        public string FrameCutterPath
        {
            get { return m_frameCutterPath; }
        }

        public string FrameCutterXml
        {
            get { return m_frameCutterXml; }
        }

        public string PbeKickerPath
        {
            get { return m_pbeKickerPath; }
        }

        public string Lang
        {
            get { return m_lang; }
        }

        public Stream PlayListStream
        {
            get { return m_PlayListStream; }
        }

        public IList<Stream> DrpXmlStream
        {
            get { return m_drpXmlStream; }
        }

        public MakeProcessWatcher ProcessWatch
        {
            get { return m_processWatch; }
        }

        public string BgmPath
        {
            get { return m_bgmPath; }
        }
        #endregion
    }
}

/*
 * Read-only result holder that carries one kind of launcher outcome, chosen by the constructor
 * used: a template manager with an integer status code, a flag for frame-cutter XML building, or a
 * list of streams. Whatever the chosen constructor does not set stays at its default of null,
 * false or zero.
 */
using System.Collections.Generic;
using System.IO;
using PrtpTemplate;

namespace PrtpIF
{
    class LauncherResault : ILauncherResault
    {
        #region fields
        IPrtpTemplateManager m_templateManager;
        bool m_isBuildFrameCutterXml;
        IList<Stream> m_drpXmlStream;
        #endregion

        #region constractors

        public LauncherResault( IPrtpTemplateManager templateManager , int hr )
        {
            m_templateManager = templateManager;
            HR = hr;
        }

        public LauncherResault(bool isBuildFrameCutterXml)
        {
            m_isBuildFrameCutterXml = isBuildFrameCutterXml;
        }

        public LauncherResault(IList<Stream> drpXmlStream)
        {
            m_drpXmlStream = drpXmlStream;
        }
        #endregion

        #region Porperties
        public IPrtpTemplateManager TemplateManager
        {
            get { return this.m_templateManager; }
        }

        public bool IsBuildFramCutterXml
        {
            get { return this.m_isBuildFrameCutterXml; }
        }
        #endregion

        public IList<Stream> DrpXmlStream
        {
            get { return this.m_drpXmlStream; }
        }



        /// <summary>
        /// Set only by the template-manager constructor. Objects built with the other two
        /// constructors report 0 here.
        /// </summary>
        public int HR
        {
            get;
            private set;
        }
    }
}

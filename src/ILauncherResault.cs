/*
 * Describes what a module launch returns: a template manager, a frame-cutter XML flag, the DRP XML
 * streams and an HR integer.
 */
using System.Collections.Generic;
using System.IO;
using PrtpTemplate;

namespace PrtpIF
{
    /// <summary>
    /// Launch戻り値
    /// </summary>
    interface ILauncherResault
    {
        #region member

        IPrtpTemplateManager TemplateManager { get; }
        bool IsBuildFramCutterXml { get; }
        IList<Stream> DrpXmlStream { get; }
        int HR { get; }
        #endregion member
    }
}

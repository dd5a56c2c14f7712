using System.Collections.Generic;
using System.IO;

namespace PrtpIF
{
    /// <summary>
    /// Launchパラメータ
    /// </summary>
    interface ILauncherParamter
    {
        # region mehtod
        /// <summary>
        /// Language string. LauncherParamter sets it only through its language-only constructor;
        /// otherwise it is String.Empty.
        /// </summary>
        string Lang{get;}

        /// <summary>
        /// VMPパスを取得
        /// </summary>
        string VMPPath{get;}

        /// <summary>
        /// Drp XMLのストリームを取得
        /// </summary>
        IList<Stream> DrpXmlStream{get;}

        /// <summary>
        /// ガイドラインパスを取得
        /// </summary>
        string GuidelinePath{get;}

        /// <summary>
        /// prtpパスを取得
        /// </summary>
        string PrtpPath{get;}

        /// <summary>
        /// FrameCutterを取得
        /// </summary>
        string FrameCutterPath { get; }
        /// <summary>
        /// XML path handed to the frame cutter, paired with FrameCutterPath. Both are filled by the
        /// same LauncherParamter constructor.
        /// </summary>
        string FrameCutterXml { get; }

        /// <summary>
        /// PbeKicker
        /// </summary>
        string PbeKickerPath { get; }

        /// <summary>
        /// プレイリストのストリームを取得
        /// </summary>
        Stream PlayListStream { get; }

        /// <summary>
        /// BGMファイルのパスを取得
        /// </summary>
        string BgmPath { get; }
        
        /// <summary>processを監視するオブジェクトを取得</summary>
        MakeProcessWatcher ProcessWatch { get; }

        #endregion method
    }
}

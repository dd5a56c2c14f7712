using PrtpTemplate;

namespace PrtpIF
{
    /// <summary>
    /// Xmlビルダパラメータ
    /// </summary>
    internal interface IXmlBuilderParamter
    {
        /// <summary>
        /// PrtpTemplateを取得
        /// </summary>
       IPrtpTemplate PrtpTemplate { get; }

        /// <summary>
        /// BGMパスを取得
        /// </summary>
        string Bgm { get; }

        /// <summary>
        /// 素材パスを取得
        /// </summary>
        string[] MaterialList { get; }

        /// <summary>
        /// VMPパスを取得
        /// </summary>
        string VmpPath { get; }

        /// <summary>
        /// prtpパスを取得
        /// </summary>
        string PrtpPath { get; }

        /// <summary>
        /// VMSの言語を取得
        /// </summary>
        string Lang { get; }
                
        /// <summary>
        /// 時間を取得
        /// </summary>
        int Duration { get; }

        /// <summary>
        /// メイク制作タイプ。つまり素材調整タイプ
        /// </summary>
        MakeType MakeType { get; }

        /// <summary>
        /// 素材制作順の指定
        /// </summary>
        OrderType OrderType { get; }

        /// <summary>
        /// タイムラインのデユレーション調整タイプ
        /// </summary>
        DurationType DurationType { get; }
    }
}

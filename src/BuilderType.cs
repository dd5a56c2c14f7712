/*
 * Lists the two builder kinds, a playlist builder and a frame-cutter builder.
 */
namespace PrtpIF
{
    internal  enum BuilderType
    {
        /// <summary>ビュープレイリスト</summary>
        PlayList,
        /// <summary>ビューフレームカット</summary>
        FrameCutter
    }
}

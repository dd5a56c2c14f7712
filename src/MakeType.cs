namespace PrtpIF
{
    /// <summary>
    /// メイク制作タイプ
    /// </summary>
    public enum MakeType
    {
        /// <summary>
        /// テンプレートに任せる
        /// </summary>
        UpToTemplate,
        /// <summary>
        /// 音声をすべて使う
        /// </summary>
        UseAllSound,
        /// <summary>
        /// 音声を使わない
        /// </summary>
        NotUseSound,
    }
}

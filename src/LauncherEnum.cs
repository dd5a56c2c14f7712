namespace PrtpIF
{
    /// <summary>
    ///  ランチャー列挙型
    /// </summary>
    internal enum LauncherEnum
    {
        /// <summary>
        /// テンプレート選択
        /// </summary>
        TemplateSelector,
        /// <summary>
        /// PBE使用者
        /// </summary>
        PbeKicker,
        /// <summary>
        /// パラメータスクリプト変換
        /// </summary>
        MiddleTranslator,
        /// <summary>
        /// フレームカット
        /// </summary>
        FrameCutter
    }
}

namespace PrtpIF
{
    #region start
    /// <summary>
    /// 開始イベントハンドラ
    /// </summary>
    /// <param name="sender">送信元</param>
    /// <param name="e">開始イベントデータ</param>
    internal delegate void MakeStartEventHandler(object sender, MakeStartEventArgs e);

    /// <summary>
    /// 開始イベント呼び出し
    /// </summary>
    /// <param name="e">開始イベントデータ</param>
    internal delegate void MakeStartInvoke(MakeStartEventArgs e);
    #endregion start
}

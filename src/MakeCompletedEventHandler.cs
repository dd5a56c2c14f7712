namespace PrtpIF
{
    #region completed
    /// <summary>
    /// 完了イベントハンドラ
    /// </summary>
    /// <param name="sender">送信元</param>
    /// <param name="e">完了イベントデータ</param>
    internal delegate void MakeCompletedEventHandler(object sender, MakeCompletedEventArgs e);

    /// <summary>
    /// 完了イベント呼び出し
    /// </summary>
    /// <param name="e">完了イベントデータ</param>
    internal delegate void MakeCompletedInvoke(MakeCompletedEventArgs e);
    #endregion completed
}

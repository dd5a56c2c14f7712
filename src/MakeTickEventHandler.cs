namespace PrtpIF
{
    #region tick
    /// <summary>
    /// 制作中イベントハンドラ
    /// </summary>
    /// <param name="sender">送信元</param>
    /// <param name="e">制作中イベントデータ</param>
    internal delegate void MakeTickEventHandler(object sender, MakeTickEventArgs e);

    /// <summary>
    /// 制作中イベント呼び出し
    /// </summary>
    /// <param name="e">制作中イベントデータ</param>
    internal delegate void MakeTickInvoke(MakeTickEventArgs e);
    #endregion tick
}

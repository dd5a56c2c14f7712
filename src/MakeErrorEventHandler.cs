using System.Windows.Threading;

namespace PrtpIF
{
    #region error
    /// <summary>
    /// エラーイベントハンドラ
    /// </summary>
    /// <param name="sender">送信元</param>
    /// <param name="e">エラーイベントデータ</param>
    internal delegate void MakeErrorEventHandler(object sender , MakeErrorEventArgs  e  );

    /// <summary>
    /// エラーイベント呼び出し
    /// </summary>
    /// <param name="e">エラーイベントデータ</param>
    internal delegate void MakeErrorInvoke(MakeErrorEventArgs e);
    #endregion error


}

using System.Windows.Threading;
using PrtpTemplate;

namespace PrtpIF
{
    /// <summary>
    /// モジュールランチャ
    /// </summary>
    interface IMoudleLauncher
    {
        /// <summary>
        /// ランチャー起動
        /// </summary>
        /// <param name="IsWaitFor">終了待ちオプション</param>
        ILauncherResault Launch(bool IsWaitFor);

        /// <summary>ランチャーキャンセルの有無</summary>
        /// <returns>ランチャーをキャンセルしたかどうか</returns>
        bool IsCanceled { get;} 
        
        /// <summary>キャンセル</summary>
        void Cancel();
        
        /// <summary>
        /// UIスレッドのディスパッチャを設定
        /// </summary>
        /// <param name="Dispatcher">UIスレッドのディスパッチャ</param>
        void SetDispatcher(Dispatcher Dispatcher);

        /// <summary>
        /// エラーハンドラ設定
        /// </summary>        
        void SetErrorHandler(MakeErrorEventHandler handler);
        
        /// <summary>
        /// Tickハンドラ設定
        /// </summary>        
        void SetTickHandler(MakeTickEventHandler handler);

        /// <summary>
        /// 開始ハンドラ設定
        /// </summary>        
        void SetStartHandler(MakeStartEventHandler handler);

        /// <summary>
        /// 終了ハンドラ設定
        /// </summary>        
        void SetCompletedHandler(MakeCompletedEventHandler handler);
    }
}

using System;
using System.Runtime.InteropServices;

namespace PrtpIF
{
    /// <summary>
    /// Prtpのコールバックインターフェース
    /// </summary>
   [Guid("76DA1CED-38DC-4a53-AC7F-C1CB664F1CF2")]
    [InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPrtpCallBack
    {
        /// <summary>制作開始通知</summary>
        void MakeStart();
        /// <summary>制作中通知</summary>
        void MakeTick(int elapse, int total);
        /// <summary>制作完了通知</summary>
        void MakeCompleted(string vmp, string prtp);
        /// <summary>制作エラー通知</summary>
        void MakeError(int errorCode);

        /// <summary>判定通知</summary>
        void Detected(int modeIndex, bool isAnimation);
    }
}

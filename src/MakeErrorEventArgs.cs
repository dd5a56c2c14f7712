namespace PrtpIF
{
    /// <summary>
    /// 制作エラーのデータ
    /// </summary>
    internal class MakeErrorEventArgs
    {
        /// <summary>
        /// エラーコードを取得
        /// </summary>
        public int ErrorCode { get; private set; }        
        /// <summary>
        /// 制作エラーデータのインスタンスの初期化
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        public MakeErrorEventArgs(int errorCode)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// エラーコードからエラ情報を標準出力
        /// </summary>
        public void WriteErrorInfo()
        {
            // Maps ErrorCode through ErrorMap and writes the resulting error information out.
            HRESULT.Make(new ErrorMap(ErrorCode)).Write();
        }
    }

}

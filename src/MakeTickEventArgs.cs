namespace PrtpIF
{
    /// <summary>
    /// 制作イベントのデータ
    /// </summary>
    internal class MakeTickEventArgs
    {
        /// <summary>
        /// 経過時間を取得または設定
        /// </summary>
        public int Elapse { get; set; }

        /// <summary>
        /// 制作の総時間を取得
        /// </summary>
        public int Total { get; internal set; }

        /// <summary>
        /// 制作イベントのデータのインスタンスを初期化
        /// </summary>
        /// <param name="elapse">経過時間</param>
        /// <param name="total">制作の総時間</param>
        public MakeTickEventArgs(int elapse, int total)
        {
            // Elapse is publicly settable so progress can be updated in place. Total can only be
            // changed inside this assembly.
            this.Elapse = elapse;
            this.Total = total;
        }
    }
}

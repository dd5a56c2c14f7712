namespace PrtpIF
{
    /// <summary>
    /// タイムラインの長さ調整を定義する種別
    /// </summary>
    public enum DurationType
    {
        /// <summary>
        /// BGMに合わせて調整
        /// </summary>
        AdjustToBGM,
        /// <summary>
        /// ユーザに任せる
        /// </summary>
        UpToUser,
    }

    
}

namespace PrtpIF
{
    /// <summary>
    /// 素材制作順の種別
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// テンプレート順
        /// </summary>
        TemplateOrder,
        /// <summary>
        /// 撮影日時順
        /// </summary>
        ShootingDateOrder,
        /// <summary>
        /// ランダム
        /// </summary>
        AtRandom,
    }
}

namespace PrtpIF
{
    #region 抽象化
    /// <summary>
    /// Xml構築過程
    /// </summary>
    internal interface IXmlBuilder
    {
        /// <summary>
        /// XMLを構築する
        /// </summary>
        void Build();

        /// <summary>
        /// 指定したストリームにXMLを保存
        /// </summary>
        /// <param name="stream">XMLを保存するストリーム</param>
        void SaveToMemory(out System.IO.Stream stream);

        /// <summary>
        /// 指定したパスにXMLを保存
        /// </summary>
        /// <param name="fileName">XMLを保存するパス</param>
        void Save(string fileName);
    }
    #endregion 抽象化
}

namespace PrtpIF
{
    /// <summary>
    /// タイトルの種類
    /// </summary>
    public enum TitleType
    {
        /// <summary>メインタイトル</summary>
        MainTitle,
        /// <summary>サブタイトル</summary>
        SubTitle,
        /// <summary>サブタイトル2</summary>
        SubTitle2,
        /// <summary>サブタイトル3</summary>
        SubTitle3,
        /// <summary>エンドタイトル</summary>
        EndTitle,
        /// <summary>サブエンドタイトル</summary>
        SubEndTitle,
        /// <summary>出演者</summary>
        Attendance,
        /// <summary>出演者2</summary>
        Attendance2,
        /// <summary>出演者3</summary>
        Attendance3,
    }
}

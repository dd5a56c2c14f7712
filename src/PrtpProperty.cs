namespace PrtpIF
{
    /// <summary>
    /// テンプレートのプロパティタグ
    /// </summary>
    public enum PrtpProperty
    {
        /// <summary>テンプレートID</summary>
        TemplateID,
        /// <summary>テンプレート名</summary>
        TemplateName,
        /// <summary>オーディオタイトル</summary>
        AudioTitle,
        /// <summary>オーディオパス</summary>
        AudioPath,
        /// <summary>カテゴリ名</summary>
        CategoryName,
        /// <summary>説明</summary>
        Description,
        /// <summary>サムネイルパス</summary>
        ThumbnailPath,
        /// <summary>サンプル動画パス</summary>
        SampleMoviePath,
        /// <summary>シーン数</summary>
        SceneNum,
        /// <summary>時間</summary>
        Duration,
        /// <summary>チャンネルID</summary>
        ChannelID,
        /// <summary>VMEパス</summary>
        VmePath,
        /// <summary>VMPパス</summary>
        VmpPath,
        /// <summary>既定BGMのサムネイルパス</summary>
        DefaultBGMThumbnailPath,
    }
}

using System;
using System.Runtime.InteropServices;
using PrtpTemplate;
using PrtpModeDetection;
using PrtpMiddleTranslator;

namespace PrtpIF
{
    #region IF
    /// <summary>
    /// Prtpをつくるためのインターフェース
    /// </summary>
   [Guid("FC6CCA61-DCC6-464f-AF9C-18304C5F4940")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPrtpManager
    {
#region method Make関係
        /// <summary>
        /// Make制作を実行します
        /// </summary>
        /// <param name="list">素材パスリスト</param>
        /// <param name="outputPath">出力先パス</param>
        /// <param name="templateID"> テンプレートID</param>
        /// <param name="bgmPath">BGMパス</param>
        void Make(string[] list, string outputPath, int templateID, string bgmPath);
        /// <summary>
        /// Make制作のキャンセル
        /// </summary>
        void Cancel();
        /// <summary>
        /// 利用可能なテンプレートIDリスト
        /// </summary>
        int[] ValidTemplateIdList { get; }
        /// <summary>
        /// 利用可能な言語でスイッチ更新
        /// </summary>
        /// <param name="lang">言語</param>
		void SetLanguage(string lang);        
        /// <summary>
        /// テンプレートのプロパティを調査する
        /// </summary>
        /// <param name="ID">テンプレートId</param>
        /// <param name="property">プロパティタグ enum PrtpProperty</param>
        string GetProperty(int ID, PrtpProperty property);             
        /// <summary>
        /// コールバック関数設定
        /// </summary>
        /// <param name="callback">コールバック関数</param>
        void SetCallback(IPrtpCallBack callback);
        /// <summary>
        /// コールバック関数解除
        /// </summary>
        void RemoveCallback();
        /// <summary>
        /// タイトル設定
        /// </summary>
        /// <param name="str">タイトル文字</param>
        /// <param name="titleType">タイトルの種類 enum TitleType</param>
        /// <param name="templateID">テンプレートID</param>
        void SetTitle(string str, TitleType titleType, int templateID);
        /// <summary>
        /// タイムラインのデユレーション指定
        /// </summary>
        /// <param name="totalMillisecond">総時間(ミリ秒)</param>
        void SetDuration(int totalMillisecond);
        /// <summary>
        /// タイトルの種類でタイトル設定可数を調査
        /// </summary>
        /// <param name="templateID">テンプレートID</param>
        /// <returns>利用可タイトルのenumコレクション</returns>
        TitleType[] GetValidTitleType(int templateID);
        /// <summary>
        /// メイク制作タイプ。つまり素材調整タイプ
        /// </summary>
        MakeType TimelineMakeType { get; set;}
        /// <summary>
        /// 素材制作順の指定
        /// </summary>
        OrderType MaterialOrderType { get; set; }
        /// <summary>
        /// タイムラインのデユレーション調整タイプ
        /// </summary>
        DurationType TimelineDurationType { get; set;}
       #endregion method Make関係

        #region method モード判定関係
        /// <summary>prtpファイルを読み込む</summary>
        void LoadPrtp(string prtp);
        /// <summary>プロパティ取得</summary>
        string GetPrtpProperty(PrtpProperty property);
        /// <summary>
        /// エディション調査
        /// </summary>
        /// <returns>0:デラックス1:コンパクト</returns>
        int GetVMSEdition();
        /// <summary>
        /// アニメタグで判定
        /// </summary>
        void AnimationDetection();
        /// <summary>
        /// モードタグで判定
        /// </summary>
        void ModeDetection();
        /// <summary>
        /// タグによる判定後にモード取得
        /// </summary>
        /// <returns>0:ストレートビュー、1:シンプルビュー、2:リッチビュー、3:アクションビューです</returns>
        int GetMode();
        #endregion method モード判定関係
    }
    #endregion IF

}

/*
 * Keeps a history of how long past shake, translate and frame-cut runs took, grouped by material
 * file type, and uses it to estimate how long a new production will take. A lazily created single
 * instance loads the history from an XML file under the local application data folder. It trims
 * each record kind that exceeds 150 entries and hands the tree to a ProgressDataParser. The static
 * Add methods append one record and rewrite the whole file under a lock on the instance.
 * GetEstimateTime adds a fixed baseline to the parser's three estimates and keeps each part for
 * the ShakeTime, TranslateTime and FrameCutTime properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;

namespace PrtpIF
{
    /// <summary>
    /// 進捗催促単位で保存されるデータの設定クラス
    /// </summary>
    public class ProgressDataStore
    {
        #region フィールド

        /// <summary>データファイル名</summary>
        private const string DATA_FILE_NAME = @"makeData.xml";
        /// <summary>データ保存場所</summary>
        private string _dataPath;
        /// <summary>保存するデータの要素名</summary>
        internal const string ELEMENT_NAME = @"MakeData";

        /// <summary>シェイクに関する要素名</summary>
        internal const string SHAKE_NAME = @"Shake";
        /// <summary>変換に関する要素名</summary>
        internal const string TRANSLATE_NAME = @"Translate";
        /// <summary>フレームカットに関する要素名</summary>
        internal const string FRAMECUT_NAME = @"FrameCut";
        /// <summary>素材に関する要素名</summary>
        internal const string MATERIAL_NAME = @"Material";

        /// <summary>IDを保持する属性名</summary>
        internal const string ID_ATTRIBUTE = @"id";
        /// <summary>時間を保持する属性名</summary>
        internal const string TIME_ATTRIBUTE = @"time";
        /// <summary>変換速度を保持する属性名</summary>
        internal const string SPEED_ATTRIBUTE = @"speed";
        /// <summary>ファイルタイプを保持する属性名</summary>
        internal const string TYPE_ATTRIBUTE = @"type";
        /// <summary>素材数を保持する属性名</summary>
        internal const string COUNT_ATTRIBUTE = @"count";
        /// <summary>フレームのパス</summary>
        internal const string PATH_ATTRIBUTE = @"path";

        /// <summary>保存データ</summary>
        private XElement _storedData;

        /// <summary>シェイク時間</summary>
        private int _shakeTime = 0;
        /// <summary>変換時間</summary>
        private int _translateTime = 0;
        /// <summary>フレームカット時間</summary>
        private int _cutTime = 0;

        /// <summary>フレームのディレクトリ名</summary>
        internal const string FRAMES_DIRECTORY = @"\Frames";
        /// <summary>フレームを検索するときのフィルタ文字列</summary>
        internal const string FRAMES_FILTER = @"*.jpg";

        /// <summary>保存する最大件数</summary>
        private const int MAX_SAVE_COUNT = 150;
        /// <summary>定期的に削除する件数</summary>
        private const int REDUCE_COUNT = 10;

        /// <summary>シェイク構成比</summary>
        private const int SHAKE_COEFFICIENT = 100;
        /// <summary>変換構成比</summary>
        private const int TRANSLATE_COEFFICIENT = 1000;
        /// <summary>変換の補正値</summary>
        private const int TRANSLATE_DELTA = 4000;
        /// <summary>フレーム構成比</summary>
        private const int CUT_COEFFICIENT = 500;

        #endregion

        #region プロパティ

        /// <summary>保存されているデータ</summary>
        public XElement StoredData { get { return _storedData; } }

        /// <summary>保存されたシェイク時間</summary>
        public int ShakeTime { get { return _shakeTime; } }

        /// <summary>保存された変換時間</summary>
        public int TranslateTime { get { return _translateTime; } }

        /// <summary>保存されたフレームカット時間</summary>
        public int FrameCutTime { get { return _cutTime; } }

        /// <summary>インスタンス</summary>
        public static ProgressDataStore Instance { get { if (_self == null) { _self = new ProgressDataStore(); } return ProgressDataStore._self; } }
        #endregion

        /// <summary>
        /// Media Gallery用アプリケーションデータフォルダ
        /// </summary>
        public string BasePath { get { return _basePath; } }

        /// <summary>データファイルのパス</summary>
        internal string DataPath { get { return _dataPath; } }

        /// <summary>
        /// _basePath starts as a relative suffix that begins with a separator; checkFolder prepends
        /// the local application data folder, so BasePath holds the absolute folder once the
        /// instance exists.
        /// </summary>
        private string _basePath = System.IO.Path.DirectorySeparatorChar + "Sony Corporation" + System.IO.Path.DirectorySeparatorChar + "Media Gallery" + Path.DirectorySeparatorChar + "Prtp";

        /// <summary>
        /// 静止画として認識する文字パターン
        /// </summary>
        public Regex StillRegex = new Regex(@".jpg|.bmp|.png|.jpeg|.gif", RegexOptions.IgnoreCase);

        /// <summary>
        /// 動画として認識する文字パターン
        /// </summary>
        public Regex MovieRegex = new Regex(@".mpeg|.wmv|.mpg|.m2ts|.mts|.mp4|.avi|.m2t|.mov|.qt|.qtw|.mts", RegexOptions.IgnoreCase);

        /// <summary>
        /// 音楽として認識する文字パターン
        /// </summary>
        public Regex MusicRegex = new Regex(@".mp3|.m4a|.wav|.wma|.oma|.omb|.ac3|.3gp|.3gp2", RegexOptions.IgnoreCase);

        /// <summary>
        /// RAWとして認識する文字パターン
        /// </summary>
        public Regex RawRegex = new Regex(@".arw|.sr2|.srf", RegexOptions.IgnoreCase);

        #region フィールド

        /// <summary>シングルトン</summary>
        private static ProgressDataStore _self;

        /// <summary>保存データの考察クラス</summary>
        private ProgressDataParser _parser;

        #endregion

        #region constructor
        
        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain the store. The order
        /// matters: checkData needs _dataPath from checkFolder, and the parser needs the loaded
        /// tree.
        /// </summary>
        private ProgressDataStore()
        {
            checkFolder();
            checkData();

            _parser = new ProgressDataParser(_storedData);
        }

        /// <summary>
        /// Media Gallery用データフォルダを作成
        /// </summary>
        private void checkFolder()
        {
            // This must run only once per instance, because it turns the relative suffix into an
            // absolute path by prepending.
            _basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + _basePath;

            string dataFolder = _basePath;

            //Media Galleryフォルダのパス
            string mediaFolder = System.IO.Path.GetDirectoryName(dataFolder);
            //AppData内のSONYフォルダのパス
            string sonyFolder = System.IO.Path.GetDirectoryName(mediaFolder);

            // Creates the folders from the outermost down, first the two parents of the data
            // folder and then the data folder itself.
            if (!System.IO.Directory.Exists(sonyFolder))
            {
                System.IO.Directory.CreateDirectory(sonyFolder);
            }

            if (!System.IO.Directory.Exists(mediaFolder))
            {
                System.IO.Directory.CreateDirectory(mediaFolder);
            }

            if (!System.IO.Directory.Exists(dataFolder))
            {
                System.IO.Directory.CreateDirectory(dataFolder);
            }

            // The XML file sits directly inside the data folder; checkData and every Add method
            // read or write this path.
            _dataPath = _basePath + System.IO.Path.DirectorySeparatorChar + DATA_FILE_NAME;
        }

        /// <summary>
        /// プログレスバー用データファイルをチェック
        /// </summary>
        private void checkData()
        {
            // A missing file and an unreadable or malformed one both end with an empty MakeData
            // root below, so the history simply starts over.
            if (File.Exists(_dataPath))
            {
                #region データファイルが存在するとき
                //データファイルからデータを読み込む
                try
                {
                    _storedData = XElement.Load(_dataPath);
                }
                catch (Exception)
                {
                    //エラーが起きるとき
                    _storedData = null;
                }
            }

            if (_storedData == null)
            {
                _storedData = new XElement(ELEMENT_NAME);
            }
            #endregion

            // Trimming happens only here, at load time, and changes only the tree in memory; the
            // trimmed state reaches disk when the next Add method saves.
            checkMaxSaveData(SHAKE_NAME);
            checkMaxSaveData(TRANSLATE_NAME);
            checkMaxSaveData(FRAMECUT_NAME);
        }

        /// <summary>
        /// 保存する最大件数をオーバしていないか確認
        /// </summary>
        private void checkMaxSaveData(string elementName)
        {
            // Descendants finds elements with this name at any depth, not only direct children of
            // the root, and is re-evaluated at each Count call.
            IEnumerable<XElement> storedData = _storedData.Descendants(elementName);

            if (storedData.Count() > MAX_SAVE_COUNT)
            {
                // Removes the earliest added entries, which come first in document order, so 140
                // remain. With 163 Shake elements, 163 - 150 + 10 = 23 are removed. The extra 10
                // means trimming does not fire again until 11 more records exist.
                Extensions.Remove(storedData.Take(storedData.Count() - MAX_SAVE_COUNT + REDUCE_COUNT));
            }
        }

        #endregion
        #region method
        
        /// <summary>
        /// シェイクを実行して作成したデータを保存
        /// </summary>
        /// <param name="list">各素材のパス</param>
        /// <param name="millisec">シェイクを行った時間</param>
        internal static void AddShakeData(string[] list, long millisec, int templateId)
        {
            // speed is the average milliseconds per material, using long division: 900 ms over
            // three files gives 300. An empty list makes this division throw DivideByZeroException
            // before anything is stored.
            XElement element = new XElement(
                SHAKE_NAME,
                new XAttribute(ID_ATTRIBUTE, templateId),
                new XAttribute(TIME_ATTRIBUTE, millisec),
                new XAttribute(SPEED_ATTRIBUTE, millisec / list.Length));

            //群化
            foreach (var group in from p in list group p by Path.GetExtension(p).ToLower())
            {
                // One Material child per lowercased extension carries its file count; a.JPG, b.jpg
                // and c.mts give .jpg with count 2 and .mts with count 1.
                element.Add(new XElement(
                    MATERIAL_NAME,
                    new XAttribute(TYPE_ATTRIBUTE, group.Key),
                    new XAttribute(COUNT_ATTRIBUTE, group.Count())));
            }

            // 解析スレッド(ProgressDataParser)も同じデータとファイルを書き換えるので排他する
            lock (Instance)
            {
                // Reading Instance first creates the store if needed, so _self is set before
                // _self._dataPath is read. Each add rewrites the entire file, not only the new
                // record.
                Instance._storedData.Add(element);
                Instance._storedData.Save(_self._dataPath);
            }
        }

        /// <summary>
        /// 変換に要した時間と必要なデータを保存
        /// </summary>
        /// <param name="vmp">作成したファイルのパス</param>
        /// <param name="prtp">作成したプロジェクトのパス</param>
        /// <param name="millisec">変換に要した時間</param>
        internal static void AddTranslateData(string vmp, string prtp, long millisec)
        {
            int frames = 0;
            // Frames are the .jpg files in a Frames folder beside the vmp file; GetDirectoryName
            // drops any trailing separator, and FRAMES_DIRECTORY supplies one.
            string framePath = Path.GetDirectoryName(vmp) + FRAMES_DIRECTORY;

            if (Directory.Exists(framePath))
            {
                frames = System.IO.Directory.GetFiles(framePath, FRAMES_FILTER).Length;
            }

            // Treating zero frames as one keeps the division below valid and still records the
            // run.
            if (frames == 0)
            {
                frames = 1;
            }

            // For example, 6000 ms with 12 frame images stores speed 500 and one .jpg Material
            // with count 12.
            XElement element = new XElement(
                TRANSLATE_NAME,
                new XAttribute(TIME_ATTRIBUTE, millisec),
                new XAttribute(SPEED_ATTRIBUTE, millisec / frames));
            element.Add(
                new XElement(
                    MATERIAL_NAME,
                    new XAttribute(TYPE_ATTRIBUTE, ".jpg"),
                    new XAttribute(COUNT_ATTRIBUTE, frames)));

            // 解析スレッド(ProgressDataParser)も同じデータとファイルを書き換えるので排他する
            lock (Instance)
            {
                // This is the same locked append and full rewrite that the other Add methods do.
                Instance._storedData.Add(element);
                Instance._storedData.Save(_self._dataPath);
            }
        }

        /// <summary>
        /// フレームカットに要した時間と必要なデータを保存
        /// </summary>
        /// <param name="millisec">変換に要した時間</param>
        /// <param name="frameCutFile">フレームカットのXMLファイルパス</param>
        internal static void AddFramuCutData(string frameCutFile, long millisec)
        {
            // A missing frame-cut file means nothing is recorded; a file that exists but is not
            // valid XML makes Load throw to the caller.
            if (!File.Exists(frameCutFile))
            {
                return;
            }


            XElement element = XElement.Load(frameCutFile);

            // speed divides the time by the number of CutPoint elements anywhere in the file, so a
            // file without any CutPoint makes this throw DivideByZeroException.
            XElement saveElement = new XElement(
                FRAMECUT_NAME,
                new XAttribute(TIME_ATTRIBUTE, millisec),
                new XAttribute(SPEED_ATTRIBUTE, millisec / element.Descendants(@"CutPoint").Count()));

            //拡張子で群化
            foreach (var group in from XElement p in element.Descendants(MATERIAL_NAME) group p by Path.GetExtension(p.Attribute(PATH_ATTRIBUTE).Value).ToLower())
            {
                // Material elements are grouped by the lowercased extension of their path
                // attribute. The count stored here is the number of elements nested inside that
                // group's Material elements, not how many Material elements the group has.
                saveElement.Add(new XElement(
                    MATERIAL_NAME,
                    new XAttribute(TYPE_ATTRIBUTE, group.Key),
                    new XAttribute(COUNT_ATTRIBUTE, group.Descendants().Count())));
            }
            // 解析スレッド(ProgressDataParser)も同じデータとファイルを書き換えるので排他する
            lock (Instance)
            {
                Instance._storedData.Add(saveElement);
                Instance._storedData.Save(_self._dataPath);
            }
        }

        /// <summary>
        /// 保存されているデータから制作の所要時間を見積る
        /// </summary>
        /// <param name="list">素材のパス</param>
        /// <returns>見積られた時間</returns>
        internal static double GetEstimateTime(string[] list, int estimateMaterialCount)
        {
            // Goes through Instance, so the first estimate can be the call that loads the history
            // file.
            return Instance.getEstimateTime(list, estimateMaterialCount);
        }

        /// <summary>
        /// 制作の所要時間を見積る
        /// </summary>
        /// <param name="list">素材のパス</param>
        /// <returns>見積られた時間</returns>
        private double getEstimateTime(string[] list, int estimateMaterialCount)
        {
            // SHAKE_COEFFICIENT serves as a fixed baseline added to the three estimates; parts of
            // 2000, 3000 and 0 ms give 5100.
            int millisec = SHAKE_COEFFICIENT;
            millisec += getEstimateShakeTime(list);
            millisec += getEstimateTranslateTime(list, estimateMaterialCount);
            // Each helper also stores its part in a field, so ShakeTime, TranslateTime and
            // FrameCutTime report the parts of the latest estimate.
            millisec += getEstimateFrameCutTime(list, estimateMaterialCount);

            return millisec;
        }

        /// <summary>
        /// シェイクの所要時間を見積る
        /// </summary>
        /// <param name="list">素材のパス</param>
        /// <returns>見積られた時間</returns>
        private int getEstimateShakeTime(string[] list)
        {
            var extList = new Dictionary<string, int>();

            //素材の拡張子を群化しキーをその拡張子、値をその素材の数として辞書を作成
            foreach (var group in from p in list group p by Path.GetExtension(p))
            {
                // Keys keep the extension's original case, unlike the lowercased types the Add
                // methods store, so a.JPG and b.jpg become separate entries of 1 each. Group keys
                // are distinct, so Add never meets a duplicate.
                extList.Add(group.Key, group.Count());
            }

            // Every material in the list, of any type, takes part in the shake estimate.
            _shakeTime = _parser.GetShakeTime(extList);
            return _shakeTime;
        }

        /// <summary>
        /// 動画の変換の所要時間を見積る
        /// </summary>
        /// <param name="list">素材のパス</param>
        /// <returns>見積られた時間</returns>
        private int getEstimateTranslateTime(string[] list, int estimateMaterialCount)
        {
            // StillRegex is unanchored and its dots match any character, so an extension counts as
            // a still if it contains any listed alternative, ignoring case; .JPG and .jpeg both
            // match.
            IEnumerable<string> stills = list.Where(o => StillRegex.IsMatch(System.IO.Path.GetExtension(o)));

            var extList = new Dictionary<string, int>();
            //素材の拡張子を群化しキーをその拡張子、値をその素材の数として辞書を作成
            foreach (var group in from p in stills group p by Path.GetExtension(p))
            {
                extList.Add(group.Key, group.Count());
            }
            // Only stills feed the translate estimate, and estimateMaterialCount is passed through
            // unchanged. With no stills the dictionary is empty and the parser is still called.
            _translateTime = _parser.GetTranslateTime(extList, estimateMaterialCount);
            return _translateTime;
        }

        /// <summary>
        /// フレームカットの所要時間を見積る
        /// </summary>
        /// <param name="list">素材のパス</param>
        /// <returns>見積られた時間</returns>
        private int getEstimateFrameCutTime(string[] list, int estimateMaterialCount)
        {
            // The reset comes first so that the early return below also leaves FrameCutTime at
            // zero.
            _cutTime = 0;

            // Movie and RAW files both go to frame cutting; a file matching either regex is taken
            // once.
            IEnumerable<string> materials = list.Where(o => MovieRegex.IsMatch(Path.GetExtension(o)) || RawRegex.IsMatch(System.IO.Path.GetExtension(o)));
            // With no movie or RAW file the parser is skipped and this part of the estimate is 0
            // ms.
            if (materials.Count() == 0)
            {
                return _cutTime;
            }
            
            var extList = new Dictionary<string, int>();
            //素材の拡張子を群化しキーをその拡張子、値をその素材の数として辞書を作成
            foreach (var group in from p in materials group p by Path.GetExtension(p))
            {
                extList.Add(group.Key, group.Count());
            }

               
            // Uses the same case-sensitive extension grouping as the shake estimate and hands it
            // to the parser along with the estimated material count.
            _cutTime = _parser.GetFrameCutTime(extList, estimateMaterialCount);
            return _cutTime;
        }

        #endregion
    }
}

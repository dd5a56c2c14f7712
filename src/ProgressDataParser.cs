/*
 * Estimates shake, translate and frame-cut times from past run records held in a shared XElement.
 * Learned per-material times are used when they fit, and fixed linear formulas otherwise. Parse,
 * started from GetShakeTime, runs on a thread-pool thread: it groups each stage's records by their
 * ordered material types, solves small linear systems for a constant plus one time per material,
 * and writes the averaged positive solutions into a PredictData element, saving the store after
 * each stage. Prediction lookups and those writes both lock ProgressDataStore.Instance. CSV files
 * under the store's base path are rewritten only if they already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Diagnostics;

namespace PrtpIF
{
    internal class ProgressDataParser
    {
        /// <summary>
        /// PREDICT_NAME is the element that holds learned predictions, and the next three names are
        /// its per-stage children; reflectParsedData creates all four on its first write.
        /// </summary>
        private const string PREDICT_NAME = "PredictData";
        private const string SHAKE_PREDICT_NAME = "ShakePredict";
        private const string TRANSLATE_PREDICT_NAME = "TranslatePredict";
        private const string FRAMECUT_PREDICT_NAME = "FrameCutPredict";
        /// <summary>
        /// PREDICT_TIME is the attribute that holds a learned time on a prediction Material, and
        /// CONST_TIME is the pseudo material type that carries the constant term.
        /// </summary>
        private const string PREDICT_TIME = "predict";
        private const string CONST_TIME = "constTime";
        /// <summary>
        /// The fallback formula is COE times the material count plus CONST. For example, two shake
        /// materials give 800 * 2 + 3000 = 4600.
        /// </summary>
        private const int DEFAULT_SHAKE_CONST_TIME = 3000;
        private const int DEFAULT_SHAKE_COE_TIME = 800;
        private const int DEFAULT_TRANSLATE_CONST_TIME = 3000;
        private const int DEFAULT_TRANSLATE_COE_TIME = 300;
        private const int DEFAULT_FRAMECUT_CONST_TIME = 3000; 
        private const int DEFAULT_FRAMECUT_COE_TIME = 600; 
        private const string EFFECTIVITY_FILE_NAME = @"\effectivity.csv";
        /// <summary>
        /// Root of the store. The background parse adds and replaces children here, which is why
        /// prediction lookups take the lock.
        /// </summary>
        private XElement _data;
        private bool _isParsing = false;

        internal ProgressDataParser(XElement storeData)
        {
            _data = storeData;
        }

        /// <summary>
        /// Only this estimator calls Parse, so asking for a shake time is what starts learning.
        /// Because Parse returns before it writes anything, this call reads whatever prediction is
        /// stored at that moment. An empty dictionary goes straight to the constant 3000.
        /// </summary>
        internal int GetShakeTime(Dictionary<string ,int> materialDictonary)
        {
            Parse();
            if(materialDictonary.Count > 0 ){
                var predictTime = getPredictTimeLocked(SHAKE_PREDICT_NAME, materialDictonary);
                if (predictTime > 0)
                {
                    // Reached only for a positive prediction, because -1 signals that no usable
                    // prediction exists.
                    return (int)Math.Round(predictTime, 0);
                }
            }
            return DEFAULT_SHAKE_COE_TIME * materialDictonary.Count + DEFAULT_SHAKE_CONST_TIME;
        }

        /// <summary>
        /// Unlike GetShakeTime, this does not start a parse. Its fallback scales with
        /// estimateMaterialCount rather than the dictionary size, so 4 gives 300 * 4 + 3000 = 4200.
        /// </summary>
        internal int GetTranslateTime(Dictionary<string, int> materialDictonary, int estimateMaterialCount)
        {
            if (materialDictonary.Count > 0)
            {
                var predictTime = getPredictTimeLocked(TRANSLATE_PREDICT_NAME, materialDictonary);
                if (predictTime > 0)
                {
                    return (int)Math.Round(predictTime, 0);
                }
            }
            return DEFAULT_TRANSLATE_COE_TIME * estimateMaterialCount + DEFAULT_TRANSLATE_CONST_TIME;
        }

        internal int GetFrameCutTime(Dictionary<string, int> materialDictonary, int estimateMaterialCount)
        {
            var coeTime = DEFAULT_FRAMECUT_COE_TIME;
            if (materialDictonary.Count > 0)
            {
                var predictTime = getPredictTimeLocked(FRAMECUT_PREDICT_NAME, materialDictonary);
                if (predictTime > 0)
                {
                    return (int)Math.Round(predictTime, 0);
                }
            }
            // The fallback coefficient depends on the detected mode: LOW gives 600, MIDDLE gives
            // 1200, and HIGH or any other value gives 2400. For example, MIDDLE with 3 materials
            // gives 1200 * 3 + 3000 = 6600.
            switch (PrtpModeDetection.PrtpMode.GetMode())
            {
                case PrtpModeDetection.ModeBehavior.LOW:
                    coeTime = DEFAULT_FRAMECUT_COE_TIME;
                    break;
                case PrtpModeDetection.ModeBehavior.MIDDLE:
                    coeTime = DEFAULT_FRAMECUT_COE_TIME * 2;
                    break;
                case PrtpModeDetection.ModeBehavior.HIGH:
                    coeTime = DEFAULT_FRAMECUT_COE_TIME * 4;
                    break;
                default: // デフォルト
                    coeTime = DEFAULT_FRAMECUT_COE_TIME * 4;
                    break;
            }
            return coeTime * estimateMaterialCount + DEFAULT_FRAMECUT_CONST_TIME;
        }

        /// <summary>
        /// Keeps the records whose Material types equal the dictionary keys in the same order. With
        /// three or more matches it returns their mean time times 1.1, so times 4000, 5000 and 6000
        /// give 5500; otherwise it returns -1.
        /// </summary>
        private double getSameSituation(IEnumerable<XElement> dataList, Dictionary<string, int> materialDictonary)
        {
            List<XElement> sameSituations = new List<XElement>();
            foreach (var data in dataList)
            {
                var typekey = from o in data.Descendants("Material")
                              select o.Attribute("type").Value;
                if (typekey.SequenceEqual(materialDictonary.Keys))
                {
                    sameSituations.Add(data);
                }
            }
            if (sameSituations.Count() > 2)
            {
                return sameSituations.Average(o => int.Parse(o.Attribute("time").Value)) * 1.1;
            }
            return -1;
        }

        /// <summary>
        /// 解析スレッドの書き換え(reflectParsedData)と排他して予測データを探し、予測時間を読む
        /// </summary>
        private double getPredictTimeLocked(string predictName, Dictionary<string, int> materialDictonary)
        {
            lock (ProgressDataStore.Instance)
            {
                // Takes the first element with that name anywhere under the store. If it is
                // absent, for example before any parse has written PredictData, getPredictTime
                // treats that as no prediction.
                return getPredictTime(_data.Descendants(predictName).FirstOrDefault(), materialDictonary);
            }
        }

        /// <summary>
        /// For each material it adds the learned per-item time times the count times 1.3,
        /// truncating each term, and then adds the learned constant. For example, 500 per item with
        /// count 2 gives 1300, and a constant of 2000 brings the total to 3300. Any material
        /// without a learned entry makes the whole result -1, so the caller falls back to the
        /// formula.
        /// </summary>
        private double getPredictTime(XElement predictData, Dictionary<string, int> materialDictonary)
        {
            if (predictData == null || predictData.Nodes().Count() == 0)
            {
                return -1;
            }
            var predictTime = 0;
            foreach (var material in materialDictonary)
            {
                // The dictionary key is lowercased before comparison, while the stored type
                // attribute is compared exactly as written.
                var data = predictData.Descendants().Where(o => o.Attribute("type").Value == material.Key.ToLower()).FirstOrDefault();
                if (data == null)
                {
                    return  -1;
                }
                predictTime += (int)(int.Parse(data.Attribute(PREDICT_TIME).Value) * material.Value * 1.3);
            }
            var constTime = predictData.Descendants("Material").Where(o => o.Attribute("type").Value == CONST_TIME).FirstOrDefault().Attribute(PREDICT_TIME).Value;
            return predictTime + int.Parse(constTime);
        }

        /// <summary>
        /// Returns at once while an earlier parse is still running. Otherwise it queues one pass on
        /// the thread pool and returns before any result is written.
        /// </summary>
        internal void Parse()
        {
            if (_isParsing) return;
            _isParsing = true;
            System.Threading.ThreadPool.QueueUserWorkItem
                ((state) =>
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    // Each stage is grouped, solved and written back in turn. Each reflect call
                    // takes the lock and saves the whole store, so one pass writes the file three
                    // times.
                    var shakeGroup = pickupTypeDictionary(_data.Descendants("Shake"));
                    var shakeCoeTimeDictionary = parse(shakeGroup);
                    reflectParsedDataLocked(shakeCoeTimeDictionary, SHAKE_PREDICT_NAME);
                    var frameCutGroup = pickupTypeDictionary(_data.Descendants("FrameCut"));
                    var fameCutCoeTimeDictionary = parse(frameCutGroup);
                    reflectParsedDataLocked(fameCutCoeTimeDictionary, FRAMECUT_PREDICT_NAME);
                    var translateGroup = pickupTypeDictionary(_data.Descendants("Translate"));
                    var translateCoeTimeDictionary = parse(translateGroup);
                    reflectParsedDataLocked(translateCoeTimeDictionary, TRANSLATE_PREDICT_NAME);
                    sw.Stop();
                    writeOut(shakeCoeTimeDictionary, "Shake");
                    writeOut(fameCutCoeTimeDictionary, "FrameCut");
                    writeOut(translateCoeTimeDictionary, "Translate");
                    // checkEffectivity calls GetShakeTime, which calls Parse. Because _isParsing
                    // is still true here, that nested call returns without queuing another pass.
                    checkEffectivity();
                    // The flag is cleared only after the CSV output, so no new pass starts while
                    // files are still being written.
                    _isParsing = false;
                }
                );
        }

        /// <summary>
        /// Rewrites effectivity.csv only if it already exists, writing one line per recorded Shake,
        /// Translate and FrameCut run. Each line holds the recorded time, each count[type] pair,
        /// padding commas up to five material columns, then the current estimate and the estimate
        /// minus the recorded time. For example, a recorded 4000 with an estimate of 4600 ends the
        /// line with 4600,600.
        /// </summary>
        private void checkEffectivity()
        {
            string path = ProgressDataStore.Instance.BasePath + EFFECTIVITY_FILE_NAME;
            if (!File.Exists(path))
            {
                return;
            }
            var sw = new StreamWriter(path, false);
            sw.WriteLine("Shake");
            foreach (var shake in _data.Descendants("Shake"))
            {
                var limit = int.Parse(shake.Attribute("time").Value);
                sw.Write(shake.Attribute("time").Value);
                var materials = new Dictionary<string, int>();
                foreach (var m in shake.Descendants("Material"))
                {
                    materials.Add(m.Attribute("type").Value, int.Parse(m.Attribute("count").Value));
                    sw.Write("," + m.Attribute("count").Value + "[" + m.Attribute("type").Value + "]");
                }
                var estimate = this.GetShakeTime(materials);
                // A record with more than five materials gives Range a negative count, which
                // throws.
                foreach(int i in Enumerable.Range(0, 5 - shake.Descendants("Material").Count()))
                {
                    sw.Write(",");
                }
                sw.Write(estimate + "," + (estimate - limit) + "\n");
            }
            sw.WriteLine("\n\nTranslate");
            foreach (var translate in _data.Descendants("Translate"))
            {
                var limit = int.Parse(translate.Attribute("time").Value);
                sw.Write(translate.Attribute("time").Value);
                var materials = new Dictionary<string, int>();
                foreach (var m in translate.Descendants("Material"))
                {
                    materials.Add(m.Attribute("type").Value, int.Parse(m.Attribute("count").Value));
                    sw.Write("," + m.Attribute("count").Value + "[" + m.Attribute("type").Value + "]");
                }
                // Translate and FrameCut estimates use the record's own material count as the
                // fallback count.
                var estimate = this.GetTranslateTime(materials, materials.Count);
                foreach (int i in Enumerable.Range(0, 5 - translate.Descendants("Material").Count()))
                {
                    sw.Write(",");
                }
                sw.Write(estimate + "," + (estimate - limit) + "\n");
            }
            sw.WriteLine("\n\nFrameCut");
            foreach (var framecut in _data.Descendants("FrameCut"))
            {
                var limit = int.Parse(framecut.Attribute("time").Value);
                sw.Write(framecut.Attribute("time").Value);
                var materials = new Dictionary<string, int>();
                foreach (var m in framecut.Descendants("Material"))
                {
                    materials.Add(m.Attribute("type").Value, int.Parse(m.Attribute("count").Value));
                    sw.Write("," + m.Attribute("count").Value + "[" + m.Attribute("type").Value + "]");
                }
                var estimate = this.GetFrameCutTime(materials, materials.Count);
                foreach (int i in Enumerable.Range(0, 5 - framecut.Descendants("Material").Count()))
                {
                    sw.Write(",");
                }
                sw.Write(estimate + "," + (estimate - limit) + "\n");
            }
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// 予測時間の読み出しとProgressDataStoreの保存(同じファイル)と排他して解析結果を反映する
        /// </summary>
        private void reflectParsedDataLocked(Dictionary<IEnumerable<string>, int[][]> parsedData, string elementName)
        {
            lock (ProgressDataStore.Instance)
            {
                reflectParsedData(parsedData, elementName);
            }
        }

        /// <summary>
        /// Flattens each solution row into per-name lists: index 0 goes to constTime and the
        /// following entries go to the group's material types in key order. Each list's truncated
        /// mean is then stored as a Material under the stage element. Rows from different groups
        /// are pooled by type name, so rows [2000,500,300] and [2200,520,280] for types a,b give
        /// constTime 2100, a 510 and b 290.
        /// </summary>
        private void reflectParsedData(Dictionary<IEnumerable<string>, int[][]> parsedData, string elementName)
        {
            Dictionary<string, List<int>> elements = new Dictionary<string, List<int>>();
            foreach (var data in parsedData)
            {
                if (!elements.ContainsKey(CONST_TIME))
                {
                    elements.Add(CONST_TIME, new List<int>());
                }
                foreach (var matrixArray in data.Value)
                {
                    elements[CONST_TIME].Add(matrixArray[0]);
                    int i = 1;
                    foreach (var material in data.Key)
                    {
                        if (!elements.ContainsKey(material))
                        {
                            elements.Add(material, new List<int>());
                        }
                        elements[material].Add(matrixArray[i++]);
                    }
                }
            }
            // Creates PredictData with all three stage children on the first write, so the stage
            // element looked up next exists.
            if (_data.Descendants(PREDICT_NAME).FirstOrDefault() == null)
            {
                _data.Add(new XElement(PREDICT_NAME
                                       , new XElement(SHAKE_PREDICT_NAME)
                                       , new XElement(TRANSLATE_PREDICT_NAME)
                                       , new XElement(FRAMECUT_PREDICT_NAME))
                                       );
            }
            var targetData = _data.Descendants(elementName).FirstOrDefault();
            foreach (var element in elements)
            {
                // An empty list ends the loop, leaving any names not yet visited unchanged in this
                // stage.
                if (element.Value.Count == 0)
                {
                    break;
                }
                // The old Material of this type is removed before the new one is appended, so each
                // type keeps a single entry.
                var remove = targetData.Descendants("Material").Where(o => o.Attribute("type").Value == element.Key).FirstOrDefault();
                if (remove != null)
                {
                    remove.Remove();
                }
                targetData.Add(new XElement("Material", new XAttribute("type", element.Key), new XAttribute(PREDICT_TIME, (int)element.Value.Average())));
            }
            _data.Save(ProgressDataStore.Instance.DataPath);
        }

        /// <summary>
        /// Overwrites BasePath\filename.csv only if that file already exists. It writes a time
        /// header, then for each group a Const,type... header followed by every solution row, with
        /// a comma after each value.
        /// </summary>
        private void writeOut(Dictionary<IEnumerable<string>, int[][]> data, string filename)
        {
            string path = ProgressDataStore.Instance.BasePath + @"\" + filename + ".csv";
            if (!File.Exists(path))
            {
                return;
            }
            var sw = new StreamWriter(path, false);
            sw.WriteLine("\n\n" + DateTime.Now.ToShortTimeString());
            foreach (var d in data)
            {
                sw.Write("Const");
                foreach (var m in d.Key)
                {
                    sw.Write("," + m);
                }
                sw.Write("\n");
                foreach (var dd in d.Value)
                {
                    foreach (var ddd in dd)
                        sw.Write(ddd + ",");
                    sw.Write("\n");
                }
            }
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Groups records by the ordered sequence of their Material types, so a,b and b,a form
        /// separate groups. Sequence keys are compared by reference in a Dictionary, so each record
        /// is matched by a linear SequenceEqual scan over the existing keys. Each key is a deferred
        /// query over the first record of its group, re-read whenever it is enumerated.
        /// </summary>
        private Dictionary<IEnumerable<string>, List<XElement>> pickupTypeDictionary(IEnumerable<XElement> dataList)
        {
            var output = new Dictionary<IEnumerable<string>, List<XElement>>();
            foreach (var data in dataList)
            {
                var typekey = from o in data.Descendants("Material")
                              select o.Attribute("type").Value;
                var match = from o in output.Keys
                            where o.SequenceEqual(typekey)
                            select o;
                if (match.FirstOrDefault() == null)
                {
                    var tempData = new List<XElement>() { data };
                    output.Add(typekey, tempData);
                }
                else
                {
                    output[match.FirstOrDefault()].Add(data);
                }
            }
            return output;
        }

        /// <summary>
        /// For a group with k material types, each distinct count vector becomes an augmented row
        /// [1, counts..., time]. Once there are more than k such rows, every ordered choice of k+1
        /// rows is solved for a constant and k per-item times. Only solutions with every value
        /// above zero are kept, and groups with k or fewer distinct rows are left out of the
        /// result.
        /// </summary>
        private Dictionary<IEnumerable<string>, int[][]> parse(Dictionary<IEnumerable<string>, List<XElement>> groupedData)
        {
            var coeTimeDictionary = new Dictionary<IEnumerable<string>, int[][]>();
            foreach (var type in groupedData)
            {
                var coe = new List<int[]>();
                var coeTimeList = new List<int[]>();
                // 変数の導入
                foreach (var data in type.Value)
                {
                    List<int> row = (from o in data.Descendants("Material") select o.Attribute("count").Value).Select(o => int.Parse(o)).ToList();
                    // すでに追加したデータは導入しない（ｍ x n）→ 行列式を解くのが簡単
                    if (coe.Where(o => o.SequenceEqual(row)).Count() == 0)
                    {
                        coe.Add(row.ToArray());
                        // The leading 1 is the coefficient of the constant term. So index 0 of a
                        // solution is the constant, and the following indexes follow the material
                        // order.
                        row.Insert(0, 1);
                        row.Add(int.Parse(data.Attribute("time").Value));
                        coeTimeList.Add(row.ToArray());
                    }
                }

                // あまり →　２変数は解く必要がないので（2（素材）＋1（定数）ｘ3（時間）＋1（ヒントのための）の４データあれば足りる
                if (type.Key.Count() < coeTimeList.Count)
                {
                    // With two types and four distinct rows, this yields 4 * 3 * 2 = 24 ordered
                    // triples, each solved on its own.
                    var perumuteList = permutation(Enumerable.Range(0, coeTimeList.Count), type.Key.Count() + 1);
                    var coeAnswer = new List<int[]>();
                    foreach (var pList in perumuteList)
                    {
                        var localCoeTimeList = new List<double[]>();
                        foreach (int index in pList)
                        {
                            // Copied into fresh double arrays because gaussElimination overwrites
                            // its input and needs fractional intermediate values.
                            var copied = new double[coeTimeList[0].Length];
                            coeTimeList[index].CopyTo(copied, 0);
                            localCoeTimeList.Add(copied);
                        }
                        int[] coeElement = gaussElimination(localCoeTimeList.ToArray());
                        if (coeElement != null)
                        {
                            if (coeElement.All(o => o > 0))
                            {
                                coeAnswer.Add(coeElement);
                            }
                        }
                    }
                    coeTimeDictionary.Add(type.Key, coeAnswer.ToArray());
                }
            }
            return coeTimeDictionary;
        }

        /// <summary>
        /// Builds ordered selections of distinct values by extending each shorter selection with
        /// every sample value. Union drops a repeated value, so the size check rejects any
        /// selection that would repeat one. For sample 0,1,2 and size 2 it returns
        /// [1,0],[2,0],[0,1],[2,1],[0,2],[1,2], six in all.
        /// </summary>
        private List<List<int>> permutation(IEnumerable<int> sample, int countOfElement) // sample i x n っていうのはまぁ乗らないので一個ずつ提供してみましょう
        {
            var sampleArray = new List<List<int>>();
            if (countOfElement == 1)
            {
                foreach (int s in sample)
                {
                    sampleArray.Add(new List<int>(){ s });
                }
            }
            else
            {
                var previousSample = permutation(sample, countOfElement - 1);
                foreach (int s in sample)
                {
                    foreach (var ps in previousSample)
                    {
                        var union = ps.Union(new List<int>() { s });
                        if (union.Count() == countOfElement)
                        {
                            sampleArray.Add(union.ToList());
                        }
                    }
                }
            }
            return sampleArray;
        }

        /// <summary>
        /// Runs Gauss-Jordan elimination in place on an n by n+1 augmented matrix, without row
        /// exchanges. A diagonal pivot of exactly zero returns null, even when another row order
        /// would solve the system. The answers are the last column rounded to integers:
        /// [1,1,4000],[1,3,5000] becomes [1,0,3500],[0,1,500] and returns 3500, 500.
        /// </summary>
        private int[] gaussElimination(double[][] matrix)
        {
            for (int rowIndex = 0; rowIndex < matrix.GetLongLength(0); rowIndex++)
            {
                int pivotRow = rowIndex;
                int pivotColumn = rowIndex;
                double pivotElement = matrix[pivotRow][pivotColumn];
                if (pivotElement == 0)
                {
                    return null;
                }
                for (int co = 0; co < matrix[0].Length; co++)
                {
                    matrix[pivotRow][co] /= pivotElement;
                }
                // Clears the pivot column in every other row, both above and below the pivot,
                // which leaves the identity on the left.
                for (int excludePivotRow = 0; excludePivotRow < matrix.GetLongLength(0); excludePivotRow++)
                {
                    if (excludePivotRow != pivotRow)
                    {
                        double beginToPivotElement = matrix[excludePivotRow][pivotColumn];
                        for (int co = 0; co < matrix[0].Length; co++)
                        {
                            matrix[excludePivotRow][co] -= matrix[pivotRow][co] * beginToPivotElement;
                        }
                    }
                }
            }
            return matrix.Select(o => (int)Math.Round(o.Last())).ToArray();
        }
    }
}

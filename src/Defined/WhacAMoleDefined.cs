/*
 * Loads a whack-a-mole rule table and serves parsed rules. WhacAMoleDefined keeps one
 * WhacAMoleDefinition per config row, filling in its scalars and keeping the stage, combo, grade
 * and animal columns as raw strings. Each definition turns those strings into typed lists on first
 * use through the Create methods of the four data classes. Its lookup methods pick the stage,
 * combo tier or grade whose threshold range holds a value, falling back to the last entry.
 */
using System.Collections.Generic;
using Qingame.Utils;

namespace Dalnoro.Defined
{
	public class WhacAMoleDefined
    {
        public static WhacAMoleDefined _instance;
        private List<WhacAMoleDefinition> _whacAMoleList = new List<WhacAMoleDefinition>();
        private static string whacAmoleFileName = "whacAMole";
		
		/// <summary>
		/// Every call reloads the table when DefinedManager reports it available, replacing the
		/// cached rules; otherwise the previous rules stay.
		/// </summary>
		public static WhacAMoleDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new WhacAMoleDefined();
            }
            if (DefinedManager.TryByteStream2(whacAmoleFileName, out byte[] buffer, out string text))
            {
                if (!string.IsNullOrEmpty(text))
                {
                    buffer = ConfigUtil.XmlToByteStream2(text);
                }
                _instance.InitializeWhacAmole(buffer);
            }
            return _instance;
        }

        /// <summary>
        /// 获取打地鼠的规则信息
        /// </summary>
        /// <returns></returns>
        public WhacAMoleDefinition GetRuleDef(uint id)
        {
            // Linear scan in load order; the first row with a matching id wins, and null means no
            // such rule.
            for (int i = 0; i < _whacAMoleList.Count; i++)
            {
                if (id == _whacAMoleList[i].id)
                {
                    return _whacAMoleList[i];
                }
            }
            return null;
        }
        
        public void InitializeWhacAmole(byte[] bytes)
        {
            // Clearing first makes each load replace the previous rules.
            _whacAMoleList.Clear();
            BS2Info bS2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            int count = bS2Info.nodeList.Count;
            for (int i = 0; i < count; i++)
            {
                int[] node = bS2Info.nodeList[i];
                WhacAMoleDefinition def = new WhacAMoleDefinition();
                // The definition is added before its fields are set; the list holds this same
                // object, so the assignments below still apply to it.
                _whacAMoleList.Add(def);
                
                bS2Info.TryGetValue(node, "id", out string str);
                def.id = str.ToUInt32();
                
                bS2Info.TryGetValue(node, "cellCount", out str);
                def.cellCount = str.ToInt32();
                
                bS2Info.TryGetValue(node, "time", out str);
                def.time = str.ToInt32();
                
                bS2Info.TryGetValue(node, "des", out str);
                // des holds the localized text from LangDefined.GetText, not the raw key.
                def.des = LangDefined.GetText(str);
                
                bS2Info.TryGetValue(node, "specialPoint", out str);
                def.specialPoint = str.ToInt32();
                
                bS2Info.TryGetValue(node, "specialId", out str);
                def.specialId = str.ToInt32();
                
                bS2Info.TryGetValue(node, "comboTime", out str);
                def.comboTime = str.ToInt32();
                
                bS2Info.TryGetValue(node, "comboTrigger", out str);
                def.comboTrigger = str.ToInt32();
                
                // From here on the columns are stored as raw strings; WhacAMoleDefinition parses
                // them on first use into stage, combo, grade and animal lists.
                bS2Info.TryGetValue(node, "timeStage", out str);
                def.timeStageStr = str;
                
                bS2Info.TryGetValue(node, "timeAppearMins", out str);
                def.timeAppearMinStr = str;
                
                bS2Info.TryGetValue(node, "timeAppearMaxs", out str);
                def.timeAppearMaxStr = str;
                
                bS2Info.TryGetValue(node, "timeStays", out str);
                def.timeStayStr = str;
                
                bS2Info.TryGetValue(node, "timeSpecialStays", out str);
                def.timeSpecialStayStr = str;
                
                bS2Info.TryGetValue(node, "timeIntervals", out str);
                def.timeIntervalStr = str;
                
                bS2Info.TryGetValue(node, "timeAniSpeeds", out str);
                def.timeAniSpeedStr = str;
                
                bS2Info.TryGetValue(node, "comboStage", out str);
                def.comboStageStr = str;
                
                bS2Info.TryGetValue(node, "comboRates", out str);
                def.comboRateStr = str;
                
                bS2Info.TryGetValue(node, "gradeStage", out str);
                def.gradeStageStr = str;
                
                bS2Info.TryGetValue(node, "gradeDes", out str);
                def.gradeDesStr = str;
                
                bS2Info.TryGetValue(node, "aniIds", out str);
                def.animalIdStr = str;
                
                bS2Info.TryGetValue(node, "aniPoints", out str);
                def.animalPointStr = str;
                
                bS2Info.TryGetValue(node, "aniWeight", out str);
                def.animalWeightStr = str;
                
                // targetNum feeds timeTargetNumStr, which becomes part of each time stage rather
                // than a separate list.
                bS2Info.TryGetValue(node, "targetNum", out str);
                def.timeTargetNumStr = str;
            }
            bS2Info.Clear();
        }
    }

    /// <summary>
    /// One rule row. The raw column strings are parallel lists: entry i of each time column
    /// describes stage i, and the same holds for the combo, grade and animal columns. Each parsed
    /// list is cut to the length of its shortest column.
    /// </summary>
    public class WhacAMoleDefinition
    {
        #region field and method
        public uint id;
        public int cellCount; // 格子数量
        public int time; // 时间（秒）
        public string des; // 描述
        public int specialPoint; // 特殊动物触发点
        public int specialId; // 特殊触发动物ID

        public int comboTime; // 连击最大时限（秒）
        public int comboTrigger; // 连击触发数量
        // 数据结构：1：时间阶段，2：出现数量下限，3：出现数量上限，4：停留时间（秒），5：特殊动物停留时间（秒），6：动物出现间隔（秒）7.动物停留动画速度
        public string timeStageStr;
        public string timeAppearMinStr;
        public string timeAppearMaxStr;
        public string timeStayStr;
        public string timeSpecialStayStr;
        public string timeIntervalStr;
        public string timeAniSpeedStr;
        public string timeTargetNumStr; // 目标数量
        // 数据结构：1：连击数阶段2：增益（0~1）
        public string comboStageStr;
        public string comboRateStr;
        // 评分等级数据结构：1：评分阶段，2：评级
        public string gradeStageStr;
        public string gradeDesStr;
        // 动物列表数据结构：1：动物ID，2：得分（出现上限和下限有x2.5加成），3权重
        public string animalIdStr;
        public string animalPointStr;
        public string animalWeightStr;
        /// <summary>
        /// These caches start empty and are rebuilt whenever they are null or empty, so a column
        /// set that parses to no entries is parsed again on every access.
        /// </summary>
        private List<WhacAMoleTimeStageData> _timeStageList = new List<WhacAMoleTimeStageData>();
        private List<WhacAMoleComboStageData> _comboList = new List<WhacAMoleComboStageData>();
        private List<WhacAMoleGradeStageData> _gradeList = new List<WhacAMoleGradeStageData>();
        private List<WhacAMoleAnimalData> _animals = new List<WhacAMoleAnimalData>();

        public List<WhacAMoleTimeStageData> timeStageList
        {
            get {
                if (_timeStageList == null || _timeStageList.Count == 0)
                {
                    // Passes the rule's total time so that the last stage gets it as its upper
                    // bound.
                    _timeStageList = WhacAMoleTimeStageData.Create(timeStageStr, timeAppearMinStr, timeAppearMaxStr, timeStayStr, timeSpecialStayStr, timeIntervalStr, timeAniSpeedStr, timeTargetNumStr, time);
                }
                return _timeStageList;
            }
        }
        /// <summary>
        /// Returns the stage whose range, from its own time up to but not including the next
        /// stage's time, contains the given time. With stage starts 0, 10, 20: 15 gives the second
        /// stage, 25 gives the last, and -1 also falls through to the last. Assumes the starts
        /// ascend. At least one stage must exist, or indexing Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public WhacAMoleTimeStageData GetTimeStageByTime(float time)
        {
            if (_timeStageList == null || _timeStageList.Count == 0)
            {
                // this.time is the rule's total duration, distinct from the time parameter, which
                // shadows the field.
                _timeStageList = WhacAMoleTimeStageData.Create(timeStageStr, timeAppearMinStr, timeAppearMaxStr, timeStayStr, timeSpecialStayStr, timeIntervalStr, timeAniSpeedStr, timeTargetNumStr, this.time);
            }
            for (int i = 0; i < _timeStageList.Count-1; i++)
            {
                if (_timeStageList[i].time <= time && _timeStageList[i+1].time>time)
                {
                    return _timeStageList[i];
                }
            }
            return _timeStageList[_timeStageList.Count-1];
        }
        public List<WhacAMoleComboStageData> comboList
        {
            get
            {
                if (_comboList == null || _comboList.Count == 0)
                {
                    _comboList = WhacAMoleComboStageData.Create(comboStageStr, comboRateStr);
                }
                return _comboList;
            }
        }
        /// <summary>
        /// Same threshold search over combo counts: with tiers at 0, 5 and 10, a count of 7 picks
        /// the 5 tier and 12 picks the 10 tier. At least one tier must exist.
        /// </summary>
        public WhacAMoleComboStageData GetComboDataByCount(int comboCount)
        {
            if (_comboList == null || _comboList.Count == 0)
            {
                _comboList = WhacAMoleComboStageData.Create(comboStageStr, comboRateStr);
            }
            for (int i = 0; i < _comboList.Count-1; i++)
            {
                if (_comboList[i].comboCount <= comboCount && _comboList[i + 1].comboCount > comboCount)
                {
                    return _comboList[i];
                }
            }
            return _comboList[_comboList.Count - 1];
        }
        public List<WhacAMoleGradeStageData> gradeList
        {
            get
            {
                if (_gradeList == null || _gradeList.Count == 0)
                {
                    _gradeList = WhacAMoleGradeStageData.Create(gradeStageStr, gradeDesStr);
                }
                return _gradeList;
            }
        }
        /// <summary>
        /// Picks the first grade i whose point is at most score while grade i+1's point is above
        /// it. With thresholds 0, 100, 200, a score of 150 maps to the 100 grade and 250 to the
        /// last. A score below the first threshold also gets the last grade, and an empty list
        /// throws.
        /// </summary>
        public WhacAMoleGradeStageData GetGradeByScore(int score)
        {
            if (_gradeList == null || _gradeList.Count == 0)
            {
                _gradeList = WhacAMoleGradeStageData.Create(gradeStageStr, gradeDesStr);
            }
            for (int i = 0; i < _gradeList.Count - 1; i++)
            {
                if (_gradeList[i].point <= score && _gradeList[i + 1].point > score)
                {
                    return _gradeList[i];
                }
            }
            return _gradeList[_gradeList.Count - 1];
        }
        /// <summary>
        /// Animals are not deduplicated; GetAnimalById returns the first entry with a matching id.
        /// </summary>
        public List<WhacAMoleAnimalData> animals
        {
            get
            {
                if (_animals == null || _animals.Count == 0)
                {
                    _animals = WhacAMoleAnimalData.Create(animalIdStr, animalPointStr, animalWeightStr);
                }
                return _animals;
            }
        }
        /// <summary>
        /// Linear search by animal id; returns null when absent, whereas the stage, combo and grade
        /// lookups return an element or throw.
        /// </summary>
        public WhacAMoleAnimalData GetAnimalById(int animalId)
        {
            if (_animals == null || _animals.Count == 0)
            {
                _animals = WhacAMoleAnimalData.Create(animalIdStr, animalPointStr, animalWeightStr);
            }
            for (int i = 0; i < _animals.Count; i++)
            {
                if (_animals[i].id == animalId)
                {
                    return _animals[i];
                }
            }
            return null;
        }
        #endregion
    }

    /// <summary>
    /// One time stage: its values apply from time until timeMax.
    /// </summary>
    public class WhacAMoleTimeStageData
    {
        public float time; // 时间
        public float timeMax; // 下一阶段的时间
        public int appearMin; // 出现数量下限
        public int appearMax; // 出现数量上限
        public float stay; // 停留时间
        public float specialStay; // 特殊动物停留时间
        public float interval; // 出现间隔
        public float aniSpeed; // 动物停留动画速度
        public int targetNum; // 目标数量

        /// <summary>
        /// Converts each column to an array and keeps only as many stages as the shortest array.
        /// Each stage's timeMax is then linked to the next stage's start. Example: starts 0, 10, 20
        /// with maxTime 30 give ranges 0 to 10, 10 to 20 and 20 to 30.
        /// </summary>
        public static List<WhacAMoleTimeStageData> Create(string timeStr, string appearMinStr, string appearMaxStr, string stayStr, string specialStayStr, string intervalStr, string aniSpeedStr, string targetNumStr,int maxTime)
        {
            float[] times = timeStr.ToFloatArray();
            int[] appearMins = appearMinStr.ToIntArray();
            int[] appearMaxs = appearMaxStr.ToIntArray();
            float[] stays = stayStr.ToFloatArray();
            float[] specialStays = specialStayStr.ToFloatArray();
            float[] intervals = intervalStr.ToFloatArray();
            float[] aniSpeeds = aniSpeedStr.ToFloatArray();
            int[] targetNums = targetNumStr.ToIntArray();
            // Mathf.Min over all eight lengths: if any column is empty, no stages are built.
            int count = UnityEngine.Mathf.Min(times.Length, appearMins.Length, appearMaxs.Length, stays.Length, specialStays.Length, intervals.Length, aniSpeeds.Length, targetNums.Length);
            List<WhacAMoleTimeStageData> timeStageList = new List<WhacAMoleTimeStageData>();
            for (int i = 0; i < count; i++)
            {
                WhacAMoleTimeStageData timeStageData = new WhacAMoleTimeStageData();
                timeStageData.time = times[i];
                timeStageData.appearMin = appearMins[i];
                timeStageData.appearMax = appearMaxs[i];
                timeStageData.stay = stays[i];
                timeStageData.specialStay = specialStays[i];
                timeStageData.interval = intervals[i];
                timeStageData.aniSpeed = aniSpeeds[i];
                timeStageData.targetNum = targetNums[i];
                timeStageList.Add(timeStageData);
                if (i > 0)
                {
                    // Set on the previous stage once the current one exists, since the previous
                    // stage ends where this one starts.
                    timeStageList[i - 1].timeMax = timeStageData.time;
                }
                if (i == count - 1)
                {
                    // The last stage has no successor, so it ends at the rule's total time,
                    // converted from int to float.
                    timeStageData.timeMax = maxTime;
                }
            }
            return timeStageList;
        }
    }

    /// <summary>
    /// A combo tier: from comboCount hits upward its gain addtion applies, as chosen by
    /// GetComboDataByCount.
    /// </summary>
    public class WhacAMoleComboStageData
    {
        public int comboCount; // 连击数
        public float addtion; // 增益

        public static List<WhacAMoleComboStageData> Create(string comboStr, string addtionStr)
        {
            int[] comboCounts = comboStr.ToIntArray();
            float[] addtions = addtionStr.ToFloatArray();
            // Counts or gains beyond the shorter array are dropped.
            int count = UnityEngine.Mathf.Min(comboCounts.Length, addtions.Length);
            List<WhacAMoleComboStageData> dataList = new List<WhacAMoleComboStageData>();
            for (int i = 0; i < count; i++)
            {
                WhacAMoleComboStageData data = new WhacAMoleComboStageData();
                data.comboCount = comboCounts[i];
                data.addtion = addtions[i];
                dataList.Add(data);
            }
            return dataList;
        }
    }

    public class WhacAMoleGradeStageData
    {
        public int point; // 评分阶段
        public string des; // 评级

        public static List<WhacAMoleGradeStageData> Create(string pointStr, string desStr)
        {
            int[] points = pointStr.ToIntArray();
            string[] des = desStr.ToStringArray();
            // Pairs thresholds with grade labels by index, up to the shorter array.
            int count = UnityEngine.Mathf.Min(points.Length, des.Length);
            List<WhacAMoleGradeStageData> dataList = new List<WhacAMoleGradeStageData>();
            for (int i = 0; i < count; i++)
            {
                WhacAMoleGradeStageData data = new WhacAMoleGradeStageData();
                data.point = points[i];
                data.des = des[i];
                dataList.Add(data);
            }
            return dataList;
        }
    }

    public class WhacAMoleAnimalData
    {
        public int id; // id
        public int point; // 得分
        public int weight; // 权重

        public static List<WhacAMoleAnimalData> Create(string idStr, string pointStr,string weightStr)
        {
            int[] ids = idStr.ToIntArray();
            int[] points = pointStr.ToIntArray();
            int[] weights = weightStr.ToIntArray();
            // Only ids with both a score and a weight are kept: 4 ids, 4 points and 3 weights give
            // 3 animals.
            int count = UnityEngine.Mathf.Min(ids.Length, points.Length, weights.Length);
            List<WhacAMoleAnimalData> dataList = new List<WhacAMoleAnimalData>();
            for (int i = 0; i < count; i++)
            {
                WhacAMoleAnimalData data = new WhacAMoleAnimalData();
                data.id = ids[i];
                data.point = points[i];
                data.weight = weights[i];
                dataList.Add(data);
            }
            return dataList;
        }
    }
}

// Stand-in for the client's HeroPathDreamManager: the dream path's level, skills and last fight result.
// Left empty: EnterFight, ShowFightResult (src's patch replaces them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Qingame.Collections;
using Qingame.Sproto;

namespace Dalnoro.App
{
    public class HeroPathDreamManager
    {
        public static void EnterFight(uint levelId, bool isFast= false, bool isSkipFight= false)
        { }
        public static void ShowFightResult()
        { }
        // The answer to EnterFight: a won level is the new top; a skipped fight shows its result at once.
        private static void OnEnterFightCallBack(SpRpcResult result, uint levelId, bool isSkipFight)
        {
            battleResultInfo = new BattleResultInfo();
            battleResultInfo.ParseExtend(result.Data);
            battleResultInfo.levelId = levelId;
            battleResultInfo.isSkipFight = isSkipFight;
            if (battleResultInfo.isWin && levelId > TopLevel)
            {
                TopLevel = levelId;
            }
            CurrSkillList = result.Data?["CurrSkillList"]?.ToUintArray() ?? CurrSkillList;
            if (isSkipFight)
            {
                ShowFightResult();
            }
        }
        public static BattleResultInfo battleResultInfo;
        public static uint[] CurrSkillList;
        public static bool IsTopLevel()
        {
            return TopLevel >= EternalNightmareDefined.GetInstance().topLevel;
        }
        public static event Action<uint> OnSkillSelect;
        public static object[] opponentInfo;
        // The attributes each skill gives (the host or a test fills it); ParseSkillToAttr sums them.
        public static readonly Dictionary<uint, DoubleTable> skillAttr = new Dictionary<uint, DoubleTable>();
        public static DoubleTable ParseSkillToAttr(uint[] skills)
        {
            DoubleTable table = new DoubleTable();
            foreach (uint id in skills ?? new uint[0])
            {
                DoubleTable attr;
                if (skillAttr.TryGetValue(id, out attr))
                {
                    foreach (KeyValuePair<string, double> kv in attr.source)
                    {
                        table.AddValue(kv.Key, kv.Value);
                    }
                }
            }
            return table;
        }
        public static void Reset()
        {
            battleResultInfo = null;
            CurrSkillList = null;
            SkillList = null;
            opponentInfo = null;
            TopLevel = 0;
        }
        public static uint[] SkillList;
        public static uint TopLevel;
    }
}

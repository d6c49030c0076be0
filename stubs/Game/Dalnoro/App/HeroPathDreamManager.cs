// Stand-in for the client's HeroPathDreamManager: keeps what it is given and hands it back.
using System;
using Dalnoro.App.Duplicate;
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
        private static void OnEnterFightCallBack(SpRpcResult p0, uint p1, bool p2)
        { }
        public static BattleResultInfo battleResultInfo;
        public static uint[] CurrSkillList;
        public static bool IsTopLevel()
        { return default; }
        public static event Action<uint> OnSkillSelect;
        public static object[] opponentInfo;
        public static DoubleTable ParseSkillToAttr(uint[] p0)
        { return default; }
        public static void Reset()
        { }
        public static uint[] SkillList;
        public static uint TopLevel;
    }
}

// Stand-in for the client's FightHotfixHandler: the base of the hot-fix's fight handlers, which FightManager calls.
// Left empty: GetSkipFuncId, AddEnemyList, ChangeSceneJump, FightStart, OnFightSkip, OnOver, ReqSettle, SettlementHandler,
// ShowSettlementUI (virtual members src's handlers override: base default).
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Fight
{
    public class FightHotfixHandler
    {
        public virtual FuncFixedId GetSkipFuncId()
        { return default; }
        public virtual void AddEnemyList(List<ShowHeroInfo> list)
        { }
        public virtual void ChangeSceneJump()
        { }
        public virtual void FightStart(FightLogInfo fightLogInfo)
        { }
        public virtual void OnFightSkip()
        { }
        public virtual void OnOver(bool isFinish)
        { }
        public virtual void ReqSettle(bool isSkipFight = false)
        { }
        public virtual void SettlementHandler()
        { }
        public virtual void ShowSettlementUI(object obj)
        { }
        public LevelDefinition levelDefinition;
    }
}

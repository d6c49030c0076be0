// Stand-in for the client's FightParam: holds the fields the hot-fix reads.
using System;
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App.Fight
{
    public class FightParam : BaseGameHotFixInfoExtend
    {
        public FightParam()
        {
        }

        public FightParam(long fightWayType, ArenaPlayerInfo enemyInfo = null, Func<HeroInfo, bool, bool> onHeroCanFight = null)
        {
            this.fightWayType = (int)fightWayType;
            extraInfo = enemyInfo;
            OnHeroCanFight = onHeroCanFight;
        }

        public int SkipSaveType()
        {
            return fightWayType;
        }
        public object extraInfo;
        public int fightWayType;
        public Action<FightParam> goCallBack;
        public string goLabelDes;
        public bool isSaveMode;
        public bool isSkipFight;
        public LevelDefinition levelDefinition;
        public object limitNum;
        public object limitPosition;
        public int loadSourceFightType;
        public object maxNum;
        public Func<HeroInfo, bool> OnFilterHeroList;
        public Action<FightSettingHeroListItem> OnHandleItemFunc;
        public Func<HeroInfo, bool, bool> OnHeroCanFight;
        public int saveSourceFightType;
        public SceneFightDefinition sceneDef;
        public bool showEnemy;
        // The function whose opening allows skipping this fight: the fight way type's hot-fix handler names it.
        public FuncFixedId SkipFuncId()
        {
            FightHotfixHandler handler = FightManager.GetHotfixHandler(fightWayType);
            return handler != null ? handler.GetSkipFuncId() : default;
        }
    }
}

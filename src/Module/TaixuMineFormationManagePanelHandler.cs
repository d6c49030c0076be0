/*
 * A formation handler for fight-way type 61, which has a single formation. Its heroes and pet come
 * from its own FightSettingHandler and PetFightSettingHandler, which reload from a new
 * FightParam(61) on every call, so the index argument is not used. LockTeam returns 61 when the
 * feature checks pass, the team list contains 61 and the saved formation holds the hero.
 */
using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Fight;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using Dalnoro.App.Arena;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Shop;

namespace Dalnoro.Module
{
    public class TaixuMineFormationManagePanelHandler : FormationManagePanelHandler
    {
        public FightSettingHandler settingHandler = new FightSettingHandler();
        public PetFightSettingHandler petHandler = new PetFightSettingHandler();
        public TaixuMineFormationManagePanelHandler()
        {
            name = FightWayType.GetName(61);
            fightWayType = 61;
            formationNumber = 1;
        }
        public override int GetFightPower(int index = 0)
        {
            // The power is read between CalPetPower and ResetPower for the same type, and the
            // reset runs after the value is taken.
            NewPetCalculateUtil.CalPetPower(fightWayType);
            int power = settingHandler.GetAllFightPower();
            NewPetCalculateUtil.ResetPower(fightWayType);
            return power;
        }
        //参战武将
        public override List<HeroInfo> GetHeros(int index = 0)
        {
            // Reloads on every call, so each refresh of a row sees the current server-side
            // settings.
            settingHandler.LoadFromServer(new FightParam(fightWayType));
            return settingHandler.heroList;
        }
        //参战宠物
        public override PetNewInfo GetPet(int index = 0)
        {
            petHandler.LoadFromServer(new FightParam(fightWayType));
            if (petHandler.petList != null && petHandler.petList.Count > 0)
            {
                return PetNewManager.GetPetInfoByUid(petHandler.petList[0].uid);
            }
            return null;
        }
        public override void OnClickSave(Action<FightParam> callback)
        {
            UIManager.ShowModule("FightSettingPanel2", new FightParam(fightWayType) { isSaveMode = true, goCallBack = callback });
        }
        //FightSettingInfoHandler 双攻特权不在这里判断
        public override bool VerifyFuncOpen()
        {
            // Both module ids must be open for the formation to count as available.
            return LevelOpenVerify.IsOpen(FuncFixedId.Mod_20002, false) && LevelOpenVerify.IsOpen(FuncFixedId.Mod_20014, false);
        }
        public override bool IsHandleThisWay(uint fightWayType)
        {
            // Only exactly type 61 is handled.
            return fightWayType == this.fightWayType;
        }
        //自动锁阵 无返回即不锁
        public override int LockTeam(uint uid, List<int> team)
        {
            if (!VerifyFuncOpen())
                return 0;
            if (team.IndexOf(fightWayType) != -1)
            {
                FightSettingInfo info = FightManager.formationHandler.GetFormation(fightWayType);
                if (info != null && info.list != null && info.list.Find((FightPositionInfo p) => { return p.uid == uid; }) != null)//阵型中是否存在对应武将
                {
                    return fightWayType;
                }
            }
            return 0;
        }
    }
}

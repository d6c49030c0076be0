/*
 * A formation handler for a gear mode whose formations use fight-way types 81, 82 and 83.
 * Formation i is read from FightManager.formationHandler at fightWayType + index. LockTeam reports
 * which of these formations holds a given hero, but only while the feature is open and
 * GearManager.roomUid is not 0. OnClickSave opens GearFormationPanel in save mode.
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
using Dalnoro.App.Gear;

namespace Dalnoro.Module
{
    public class GearFormationManagerPanelHandler : FormationManagePanelHandler
    {
        public FightParam fightParam;
        public FuncFixedId funcFixedId;
        /// <summary>
        /// The fields set here belong to the base handler; the uint id is cast straight to
        /// FuncFixedId.
        /// </summary>
        public GearFormationManagerPanelHandler(string name, int formationNumber, int fightWayType, uint funcFixedId)
        {
            this.name = name;
            this.formationNumber = formationNumber;
            this.fightWayType = fightWayType;
            this.funcFixedId = (FuncFixedId)funcFixedId;
        }
        public override bool IsHandleThisWay(uint fightWayType)
        {
            // Only these three types are handled; every other type returns false.
            int[] fightWayTypes = new int[] { 81, 82, 83 };
            foreach (int item in fightWayTypes)
            {
                if (item == fightWayType)
                    return true;
            }
            return false;
        }
        //自动锁阵 无返回即不锁
        public override int LockTeam(uint uid, List<int> team)
        {
            // A result of 0 means no lock; it is returned when the feature is closed, when there
            // is no room, or when no formation matches.
            if (!VerifyFuncOpen())
                return 0;
            if (GearManager.roomUid == 0)
                return 0;
            int[] fightWayTypes = new int[] { 81, 82, 83 };
            // Types are checked in order 81, 82, 83, and the first one in the team that holds the
            // hero wins; a hero in both 82 and 83 gives 82.
            for (int i = 0; i < fightWayTypes.Length; i++)
            {
                if (team.IndexOf(fightWayTypes[i]) != -1)
                {
                    FightSettingInfo info = FightManager.formationHandler.GetFormation(fightWayTypes[i]);
                    if (info != null && info.list != null)
                    {
                        if (info.list.Find((FightPositionInfo p) => { return p.uid == uid; }) != null)//阵型中是否存在对应武将
                            return fightWayTypes[i];
                    }
                }
            }
            return 0;
        }
        public override List<HeroInfo> GetHeros(int index = 0)
        {
            // Index is added to the base type, so fightWayType 81 with index 2 reads formation 83.
            FightSettingInfo info = FightManager.formationHandler.GetFormation(fightWayType + index);
            List<HeroInfo> heroes = new List<HeroInfo>();
            if (info != null && info.list != null)
            {
                for (int i = 0; i < info.list.Count; i++)
                {
                    FightPositionInfo position = info.list[i];
                    HeroInfo heroInfo = HeroManager.GetInfoByUid(position.uid);
                    if (heroInfo != null)
                    {
                        // Sets cellIndex on the HeroInfo from HeroManager, so FormationShowGroup
                        // can match the hero to a slot. Positions whose uid has no hero are
                        // skipped.
                        heroInfo.cellIndex = position.cellIndex;
                        heroes.Add(heroInfo);
                    }
                }
            }
            return heroes;
        }
        public override int GetFightPower(int index = 0)
        {
            FightSettingInfo info = FightManager.formationHandler.GetFormation(fightWayType + index);
            return FightManager.formationHandler.GetFightPower(info);
        }
        public override PetNewInfo GetPet(int index = 0)
        {
            FightSettingInfo info = FightManager.formationHandler.GetFormation(fightWayType + index);
            if (info != null && info.petList != null && info.petList.Count > 0)
            {
                // Only the first pet in petList is shown; null is returned when there is none.
                return PetNewManager.GetPetInfoByUid(info.petList[0].uid);
            }
            return null;
        }
        public override void OnClickSave(Action<FightParam> callback)
        {
            // Nothing opens if GearManager.IsOpen(true) is false; the callback is passed on as
            // goCallBack.
            if (GearManager.IsOpen(true))
                UIManager.ShowModule(HotfixUIModuleName.GearFormationPanel, new FightParam(fightWayType) { goCallBack = callback, isSaveMode = true });
        }
        public override bool VerifyFuncOpen()
        {
            return GearManager.IsOpen(false);
        }
    }
}

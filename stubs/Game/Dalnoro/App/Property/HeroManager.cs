// Stand-in for the client's HeroManager: keeps what it is given and hands it back.
// The requests' commands and the answers' keys are the stand-in's own (src names none): see the constants.
// Left empty: IsHeroCanDelete, LockTeam, CalcResetAdvanceResource, CalcResetLevelResource, ClearPreviewSkin, HeroLimitAlert,
// HeroOneKeyWearEquip, HeroStateListOper, SetHeroFallBack, ReqChangeEnergizeSkill, SetPreviewSkin (src's patches replace them and do not call them).
// Left empty: DispatchShowHeroAttrUp (shows the attribute rise on screen: drawing; no src job listens to it).
using System;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.Property
{
    public class HeroManager
    {
        public static bool IsHeroCanDelete(HeroInfo info, bool isShowTip= true)
        { return default; }
        public static int LockTeam(List<int> team)
        { return default; }
        public static void CalcResetAdvanceResource(HeroInfo heroInfo, Dictionary<uint, long> result)
        { }
        public static void CalcResetLevelResource(HeroInfo heroInfo, Dictionary<uint, long> result)
        { }
        public static void ClearPreviewSkin(HeroInfo info)
        { }
        public static void DispatchHeroRemove(List<HeroInfo> list)
        {
            if (OnHeroRemoveEvent != null)
            {
                OnHeroRemoveEvent(list);
            }
        }
        public const string ListCommand = "hero.list";
        public const string UpRankCommand = "hero.upRank";
        public const string ReturnCommand = "hero.return";
        public const string FallbackCommand = "hero.fallback";
        public const string RenewalCommand = "hero.renewal";
        public const string ShowTexCommand = "hero.showTex";
        public const string AddHeroCommand = "hero.add";

        static HeroManager()
        {
            SocketConnection.AddCommandListener(AddHeroCommand, OnAddHeroFromServer);
        }

        // The hero wears the equip (a magic when attrId is set), in place of the one of the same part.
        public static void HeroAddEquip(HeroInfo hInfo, uint equipId, uint attrId)
        {
            EquipInfo equip = attrId != 0 ? new MagicInfo() : new EquipInfo();
            equip.equipId = equipId;
            equip.magicAttrId = attrId;
            equip.useUid = hInfo.uid;
            EquipInfo old = attrId != 0 ? hInfo.magicInfo : equip.definition != null ? hInfo.GetEquipInfoByPart(equip.definition.part) : null;
            hInfo.equipTotalList.Remove(old);
            hInfo.equipTotalList.Add(equip);
            if (attrId != 0)
            {
                hInfo.magicInfo = (MagicInfo)equip;
            }
            DispatchHeroEquipChange(new List<uint> { equipId }, hInfo);
        }
        public static void HeroLimitAlert(bool isCanGet, string str)
        { }
        public static void HeroOneKeyWearEquip(HeroInfo heroInfo)
        { }
        public static void HeroStateListOper(SpRpcResult result)
        { }
        // The heroes (uids in list) go back; once the server agrees they leave the list and every team.
        public static void OnReturnConfirm(List<uint> list, List<HeroInfo> heroInfo)
        {
            SocketConnection.SendAsync(ReturnCommand, new SpTable("Uids", new SpList<uint>(list)), result =>
            {
                _list.RemoveAll(heroInfo.Contains);
                heroInfo.ForEach(FightManager.formationHandler.RemoveHeroFromAllTeam);
                DispatchHeroRemove(heroInfo);
            });
        }
        public static void OnUpRankServer(SpRpcResult result)
        {
            HeroInfo info = GetInfoByUid(result.Data["Uid"].AsUint());
            info.rank++;
            OnRankUpEvent?.Invoke(info);
        }
        // The unit's entry of the state list is active from now on; a first activation queues the hero for the hero-get screen,
        // and listeners hear whether the unit had been active before (a re-activation).
        public static void ReFillHeroStateList(HeroInfo hInfo)
        {
            HeroInfo state = heroStateList.Find(p => p.unitId == hInfo.unitId);
            bool isNew = state == null || !state.isEverActived;
            if (state != null)
            {
                state.isActive = true;
                state.isEverActived = true;
            }
            if (isNew)
            {
                heroGetList.Add(hInfo);
            }
            OnActivateEvent?.Invoke(hInfo, !isNew);
        }
        public static void ReqChangeEnergizeSkill(uint uid, byte rank, uint skillId)
        { }
        // The server's hero list (the state list of every unit comes with it, as src's HeroStateListOper reads it).
        public static void ReqInitialize()
        {
            SocketConnection.SendAsync(ListCommand, null, result =>
            {
                _list.Clear();
                foreach (SpObject obj in SpUtil.ToSpObjectArray(result.Data["HeroList"]))
                {
                    _list.Add(ToHeroInfo(obj));
                }
                HeroStateListOper(result);
            });
        }
        // The server pushes the heroes gained, in the list's form; each is activated.
        private static void OnAddHeroFromServer(SpRpcResult result)
        {
            foreach (SpObject obj in SpUtil.ToSpObjectArray(result.Data["HeroList"]))
            {
                HeroInfo info = ToHeroInfo(obj);
                _list.Add(info);
                ReFillHeroStateList(info);
            }
        }
        private static HeroInfo ToHeroInfo(SpObject obj)
        {
            HeroInfo info = new HeroInfo();
            info.uid = obj["Uid"].AsUint();
            info.unitId = obj["UnitId"].AsUint();
            info.level = obj["Level"] != null ? obj["Level"].AsUint() : 1;
            info.rank = obj["Rank"] != null ? obj["Rank"].AsByte() : (byte)0;
            info.advanced = obj["Advanced"] != null ? obj["Advanced"].AsByte() : (byte)0;
            info.fightPower = obj["FightPower"] != null ? obj["FightPower"].AsInt() : 0;
            info.isActive = true;
            info.ParseExtend(obj);
            return info;
        }
        public static void SetHeroFallBack(HeroInfo heroInfo)
        { }
        // The hero goes back to level 1 and the first advance, keeping its stars.
        public static void SetHeroRenewal(HeroInfo heroInfo)
        {
            heroInfo.level = 1;
            heroInfo.advanced = 1;
        }
        public static void SetPreviewSkin(HeroInfo info, uint skinId)
        { }
        private static void DispatchHeroEnergizeSkillChange()
        {
            if (OnHeroEnergizeSkillChange != null)
            {
                OnHeroEnergizeSkillChange();
            }
        }

        private static void DispatchHeroEquipChange(List<uint> list, HeroInfo heroInfo)
        {
            if (OnHeroEquipChange != null)
            {
                OnHeroEquipChange(list, heroInfo);
            }
        }

        private static void DispatchShowHeroAttrUp(HeroInfo heroInfo, object oldTable, object newTable)
        {
        }
        private static readonly List<HeroInfo> _list = new List<HeroInfo>();

        public static int hasHeroCount
        {
            get { return _list.Count; }
        }
        // The worn equip becomes the next one (its magic attribute too, when given).
        public static void ChangeHeroEquip(HeroInfo heroInfo, uint equipId, uint nextId, uint magicAttrId = 0)
        {
            EquipInfo equip = heroInfo.equipTotalList.Find(p => p.equipId == equipId);
            if (equip != null)
            {
                equip.equipId = nextId;
                equip.magicAttrId = magicAttrId != 0 ? magicAttrId : equip.magicAttrId;
                OnEquipChangeEvent?.Invoke(equip, heroInfo);
            }
        }
        public static void ChangeHeroEquipMagic(HeroInfo heroInfo, uint magicId, uint magicAttrId)
        {
            if (heroInfo.magicInfo == null)
            {
                HeroAddEquip(heroInfo, magicId, magicAttrId);
                return;
            }
            heroInfo.magicInfo.equipId = magicId;
            heroInfo.magicInfo.magicAttrId = magicAttrId;
            OnEquipChangeEvent?.Invoke(heroInfo.magicInfo, heroInfo);
        }
        // Heroes gained since the hero-get screen last showed.
        public static readonly List<HeroInfo> heroGetList = new List<HeroInfo>();
        public static void ClearHeroGet()
        {
            heroGetList.Clear();
        }
        public enum DispatchHeroSkinType
        {
            SKIN = 1,
        }
        public static event Action<HeroInfo, byte> OnHeroSkinChanged;
        public static void DispathHeroSkinChanged(HeroInfo info, byte type)
        {
            OnHeroSkinChanged?.Invoke(info, type);
        }
        public static List<HeroInfo> GetHeroListByUnitId(uint unitId)
        {
            return _list.FindAll(h => h.unitId == unitId);
        }

        public static HeroInfo GetInfo(uint unitId)
        {
            return _list.Find(h => h.unitId == unitId);
        }

        public static HeroInfo GetInfoByUid(uint uid)
        {
            return _list.Find(h => h.uid == uid);
        }

        public static List<HeroInfo> GetList()
        {
            return _list;
        }
        public static List<HeroInfo> heroStateList = new List<HeroInfo>();
        // A hidden unit gets no hero-get screen.
        public static bool IsAllowShowHeroGetByUnit(uint unitId)
        {
            UnitDefinition def = UnitDefined.GetInstance().GetUnitDefinition(unitId);
            return def != null && !def.isHide;
        }
        public static bool IsEverActive(uint unitId, uint rank = 0)
        {
            return _list.Exists(h => h.unitId == unitId && h.rank >= rank);
        }
        public static int limitCount;
        public static event Action<HeroInfo, bool> OnActivateEvent;
        public static event Action<EquipInfo, HeroInfo> OnEquipChangeEvent;
        public static event Action OnHeroEnergizeSkillChange;
        public static event Action<List<uint>, HeroInfo> OnHeroEquipChange;
        public static event Action<List<HeroInfo>, List<uint>> OnHeroLevelUpEvent;
        public static event Action<HeroInfo> OnHeroNameChanged;
        public static event Action<List<HeroInfo>> OnHeroRemoveEvent;
        public static event Action<HeroInfo> OnRankUpEvent;
        public static void OpenHeroGet()
        {
            if (heroGetList.Count > 0)
            {
                UIManager.ShowModule("HeroGetPanel", new List<HeroInfo>(heroGetList));
                heroGetList.Clear();
            }
        }
        public static void ReqHeroFallback(HeroInfo heroInfo)
        {
            SocketConnection.SendAsync(FallbackCommand, new SpTable("Uid", heroInfo.uid), result => SetHeroFallBack(heroInfo));
        }
        public static void ReqHeroRenewal(HeroInfo heroInfo)
        {
            SocketConnection.SendAsync(RenewalCommand, new SpTable("Uid", heroInfo.uid), result => SetHeroRenewal(heroInfo));
        }
        public static void ReqHeroShowTex(uint uid, uint show)
        {
            SocketConnection.SendAsync(ShowTexCommand, new SpTable("Uid", uid, "Show", show), result =>
            {
                HeroInfo info = GetInfoByUid(uid);
                if (info != null)
                {
                    info.isShowTex = show == 1;
                }
            });
        }
        // Strongest first.
        public static void SetHeroListSortFight()
        {
            _list.Sort((a, b) => b.fightPower.CompareTo(a.fightPower));
        }
        public static void UpRankToServer(uint uid, List<SpObject> costList)
        {
            SocketConnection.SendAsync(UpRankCommand, new SpTable("Uid", uid, "CostList", new SpList<SpObject>(costList)), OnUpRankServer);
        }
        // Whether count more heroes fit under the limit (0: none) beside those that count towards it (hasHeroCount); the tip is not drawn here.
        public static bool VerifyHeroCount(long count, bool showTips = false)
        {
            return limitCount <= 0 || hasHeroCount + count <= limitCount;
        }
    }
}

// Stand-in for the client's HeroManager: keeps what it is given and hands it back.
using System;
using System.Collections.Generic;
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
        public static void HeroAddEquip(HeroInfo hInfo, uint equipId, uint attrId)
        { }
        public static void HeroLimitAlert(bool isCanGet, string str)
        { }
        public static void HeroOneKeyWearEquip(HeroInfo heroInfo)
        { }
        public static void HeroStateListOper(SpRpcResult result)
        { }
        public static void OnReturnConfirm(List<uint> list, List<HeroInfo> heroInfo)
        { }
        public static void OnUpRankServer(SpRpcResult result)
        { }
        public static void ReFillHeroStateList(HeroInfo hInfo)
        { }
        public static void ReqChangeEnergizeSkill(uint uid, byte rank, uint skillId)
        { }
        public static void ReqInitialize()
        { }
        public static void SetHeroFallBack(HeroInfo heroInfo)
        { }
        public static void SetHeroRenewal(HeroInfo heroInfo)
        { }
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
        public static void ChangeHeroEquip(HeroInfo p0, uint p1, uint p2, uint p3 = default)
        { }
        public static void ChangeHeroEquipMagic(HeroInfo p0, uint p1, uint p2)
        { }
        public static void ClearHeroGet()
        { }
        public enum DispatchHeroSkinType
        {
            SKIN = 1,
        }
        public static void DispathHeroSkinChanged(HeroInfo p0, byte p1)
        { }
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
        public static bool IsAllowShowHeroGetByUnit(uint unitId)
        { return default; }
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
        { }
        public static void ReqHeroFallback(HeroInfo p0)
        { }
        public static void ReqHeroRenewal(HeroInfo p0)
        { }
        public static void ReqHeroShowTex(object p0, uint p1)
        { }
        public static void SetHeroListSortFight()
        { }
        public static void UpRankToServer(object p0, List<SpObject> p1)
        { }
        public static bool VerifyHeroCount(long p0, bool p1 = default)
        { return default; }
    }
}

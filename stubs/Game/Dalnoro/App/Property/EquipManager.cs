// Stand-in for the client's EquipManager: the player's equipment list and its change events.
using System;
using System.Collections.Generic;
using Dalnoro.Module;
using Qingame.Sproto;

namespace Dalnoro.App.Property
{
    public class EquipManager
    {
        public static bool ReqMagicChangeSave(HeroInfo heroInfo)
        { return default; }
        public static void OnEquipUpdate(SpRpcResult obj)
        { }
        public static void OnRemoveEquip(SpRpcResult obj)
        { }
        public static void ReqEquipUp(HeroInfo heroInfo, uint id, List<EquipRankUpInfo> costList, uint nextId)
        { }
        public static void ReqMagicUp(HeroInfo heroInfo, uint eqipId, uint nextId, bool isLock= false)
        { }
        private static void DispatchEquipAdd(EquipInfo info, bool unload)
        {
            if (OnEquipAddEvent != null)
            {
                OnEquipAddEvent(info, unload);
            }
        }
        private static void DispatchEquipMagicChangeSave()
        { }
        private static void DispatchEquipMagicUp(object p0, uint p1, uint p2, object p3)
        { }
        private static void DispatchEquipRemove(EquipInfo info)
        {
            if (OnEquipRemoveEvent != null)
            {
                OnEquipRemoveEvent(info);
            }
        }
        private static void DispatchEquipUp(uint id, uint nextId)
        {
            if (OnEquipUp != null)
            {
                OnEquipUp(id, nextId);
            }
        }
        private static uint _heroMagicUid;
        private static uint _magicAttrId;
        private static uint _magicId;
        public static void CleanMagicAttrId()
        { }
        public static int GetEquipCount(uint equipId)
        {
            int count = 0;
            foreach (EquipInfo e in list)
            {
                if (e.equipId == equipId)
                {
                    count += e.count;
                }
            }
            return count;
        }

        public static EquipInfo GetEquipInfo(uint equipId)
        {
            return list.Find(e => e.equipId == equipId);
        }
        public static List<EquipInfo> list = new List<EquipInfo>();
        public static event Action<EquipInfo, bool> OnEquipAddEvent;
        public static event Action<uint, uint, uint> OnEquipMagicChange;
        public static event Action<uint, uint, uint> OnEquipMagicChangeSave;
        public static event Action<uint, uint, uint, Qingame.Collections.DoubleTable> OnEquipMagicUp;
        public static event Action<EquipInfo> OnEquipRemoveEvent;
        public static event Action<uint, int> OnEquipSynthesis;
        public static event Action<uint, uint> OnEquipUp;
    }
}

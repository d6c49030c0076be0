// Stand-in for the client's EquipManager: the player's equipment list and its change events.
// Left empty: ReqMagicChangeSave, OnEquipUpdate, OnRemoveEquip, ReqEquipUp, ReqMagicUp (src's patches replace them and do not call them).
// The server pushes equipment gained or changed as "equip.update" and removed as "equip.remove" (each a list of {Id, Count}, as
// src's handlers read them): the stand-in's own names, src names none.
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.Module;
using Qingame.Sproto;

namespace Dalnoro.App.Property
{
    public class EquipManager
    {
        public const string UpdateCommand = "equip.update";
        public const string RemoveCommand = "equip.remove";

        static EquipManager()
        {
            SocketConnection.AddCommandListener(UpdateCommand, OnEquipUpdate);
            SocketConnection.AddCommandListener(RemoveCommand, OnRemoveEquip);
        }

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
        private static void DispatchEquipMagicChangeSave(uint heroUid, uint magicId, uint magicAttrId)
        {
            OnEquipMagicChangeSave?.Invoke(heroUid, magicId, magicAttrId);
        }
        private static void DispatchEquipMagicUp(uint heroUid, uint equipId, uint nextId, Qingame.Collections.DoubleTable attrChange)
        {
            OnEquipMagicUp?.Invoke(heroUid, equipId, nextId, attrChange);
        }
        private static void DispatchEquipRemove(EquipInfo info)
        {
            if (OnEquipRemoveEvent != null)
            {
                OnEquipRemoveEvent(info);
            }
        }
        // The synthesis panel's request answered: id made num times.
        internal static void DispatchEquipSynthesis(uint id, int num)
        {
            OnEquipSynthesis?.Invoke(id, num);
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
        // Forgets the magic chosen for saving.
        public static void CleanMagicAttrId()
        {
            _heroMagicUid = 0;
            _magicId = 0;
            _magicAttrId = 0;
        }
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

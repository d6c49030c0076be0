/*
 * Reports whether any hero of level 10 or above can take better equipment in parts 1 to 4, gated
 * by a per-hero daily timestamp. Init builds a static per-part cache of owned equipment sorted
 * best first, and the equipment add and remove events rebuild it before each DispatchNotify.
 * CheckHeroPart compares the hero's worn item in a part against the head of that cache, and
 * CheckHero and GetCount stop at the first hero and part that qualifies. SetHeroTime records a
 * view time in heroRedPointTime and in player prefs, then raises OnClickHero, which this handler
 * answers with another DispatchNotify.
 */
using Qingame;
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;

namespace Dalnoro.App.Notify
{
    public class HeroEquipNotifyHandler : BaseNotifyHandle
    {
        /// <summary>
        /// Last stored time per hero uid. CheckHeroTime fills it lazily from player prefs and
        /// SetHeroTime overwrites it; being static, it is shared by every handler instance.
        /// </summary>
        public static Dictionary<uint, long> heroRedPointTime = new Dictionary<uint, long>();
        public HeroEquipNotifyHandler(int type) : base(type, 0)
        {
        }
        public override void Destroy()
        {
            base.Destroy();
            EquipManager.OnEquipAddEvent -= this.OnAddEquip;
            EquipManager.OnEquipRemoveEvent -= this.OnEquipMove;
            OnClickHero -= OnClickHeroShow;
        }

        /// <summary>
        /// Owned equipment with a count above zero, keyed by part 1 to 4, each list sorted by
        /// EquipSortUtil.SortQualityIdSortDown so index 0 is the candidate compared against worn
        /// gear. It is static so the static CheckHeroPart can read it, and it stays null until Init
        /// runs.
        /// </summary>
        private static Dictionary<byte, List<EquipInfo>> allequipTemp;

        public override void Init()
        {
            base.Init();
            allequipTemp = new Dictionary<byte, List<EquipInfo>>();
            allequipTemp[1] = new List<EquipInfo>();
            allequipTemp[2] = new List<EquipInfo>();
            allequipTemp[3] = new List<EquipInfo>();
            allequipTemp[4] = new List<EquipInfo>();

            EquipManager.OnEquipAddEvent += new Action<EquipInfo, bool>(this.OnAddEquip);
            EquipManager.OnEquipRemoveEvent += new Action<EquipInfo>(this.OnEquipMove);
            // Subscribing here means each SetHeroTime call re-evaluates the notification.
            OnClickHero += OnClickHeroShow;

            RefreshCalaTempData();
            DispatchNotify();
        }

        public static Action<HeroInfo> OnClickHero;
        void OnClickHeroShow(HeroInfo info)
        {
            DispatchNotify();
        }

        void OnEquipMove(EquipInfo obj)
        {
            RefreshCalaTempData();
            DispatchNotify();
        }

        void OnAddEquip(EquipInfo arg1, bool arg2)
        {
            RefreshCalaTempData();
            DispatchNotify();
        }
        
        /// <summary>
        /// Returns true when the stored time for the hero is earlier than the start of today in
        /// server local time, so the notice comes back once a new day begins after a SetHeroTime.
        /// On a cache miss the value is read from player prefs and cached before the same
        /// comparison. Example: with today starting at 1000, a stored 900 gives true and a stored
        /// 1200 gives false.
        /// </summary>
        public static bool CheckHeroTime(HeroInfo hero)
        {
            long timeNow = DateTimeExtend.ToTimestamp(TimeDate.TimeManager.serverLocalTodayStart);
            long lastStime;
            if (heroRedPointTime.TryGetValue(hero.uid, out lastStime))
            {
                if (timeNow > lastStime)
                {
                    return true;
                }
            }
            else
            {
                lastStime = HotfixPlayerPrefsUtil.GetHeroHaveGreaterEquip(hero.uid);
                heroRedPointTime[hero.uid] = lastStime;
                if (timeNow > lastStime)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Heroes below level 10 are ignored, which matches CheckHero never flagging them. Storing
        /// the current server timestamp keeps CheckHeroTime false until the next day starts.
        /// </summary>
        public static void SetHeroTime(HeroInfo hero)
        {
            if (hero.level < 10)
            {
                return;
            }
            long nowTime = TimeDate.TimeManager.serverLocalTimestamp;
            heroRedPointTime[hero.uid] = nowTime;
            HotfixPlayerPrefsUtil.SetHeroHaveGreaterEquip(hero.uid);
            OnClickHero?.Invoke(hero);
        }

        public void RefreshCalaTempData()
        {
            foreach (var item in allequipTemp.Values)
            {
                item.Clear();
            }
            allequipTemp[1].Clear();
            allequipTemp[2].Clear();
            allequipTemp[3].Clear();
            allequipTemp[4].Clear();


            // Only items with a count above zero and a part of 1 to 4 are bucketed. Other parts
            // are skipped, which keeps the indexing within the four keys of allequipTemp.
            for (int i = 0; i < EquipManager.list.Count; i++)
            {
                var item = EquipManager.list[i];
                if (item.count > 0)
                {
                    if (item.definition.part == 1 || item.definition.part == 2 || item.definition.part == 3 || item.definition.part == 4)
                    {
                        allequipTemp[item.definition.part].Add(item);
                    }
                }
            }

            foreach (var item in allequipTemp.Values)
            {
                item.Sort(EquipSortUtil.SortQualityIdSortDown);
            }
        }
        /// <summary>
        /// Returns 1 when the best owned item for the part beats the worn one, either by higher
        /// quality or by equal quality and higher definition rank; if nothing is worn in that part,
        /// any owned item counts. Example: worn quality 3 rank 2 against best owned quality 3 rank
        /// 4 gives 1, and best owned quality 2 gives 0. The part must be 1 to 4 and Init must have
        /// run, because both branches index allequipTemp[part].
        /// </summary>
        public static int CheckHeroPart(HeroInfo hero, byte part)
        {
            if (hero.level < 10)
            {
                return 0;
            }

            // Only the first worn item whose part matches is compared.
            var temp = hero.equipTotalList.Find(p => p.definition.part == part);
            if (temp != null)
            {
                if (allequipTemp[part].Count == 0)
                {
                    return 0;
                }
                var firstEquip = allequipTemp[part][0];
                if (firstEquip.quality > temp.quality)
                {
                    return 1;
                }
                else if (firstEquip.quality == temp.quality)
                {
                    if (firstEquip.definition.rank > temp.definition.rank)
                    {
                        return 1;
                    }
                }
            }
            else
            {
                if (allequipTemp[part].Count > 0)
                {
                    return 1;
                }
            }

            return 0;
        }

        public static int CheckHero(HeroInfo hero)
        {
            if (hero.level < 10)
            {
                return 0;
            }

            // The daily time gate runs before the part checks, so a hero already viewed today is
            // skipped even when it has better gear waiting.
            if (!CheckHeroTime(hero))
            {
                return 0;
            }

            if (CheckHeroPart(hero, 1) == 1)
            {
                return 1;
            }
            if (CheckHeroPart(hero, 2) == 1)
            {
                return 1;
            }
            if (CheckHeroPart(hero, 3) == 1)
            {
                return 1;
            }
            if (CheckHeroPart(hero, 4) == 1)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// The result is 0 or 1, not a count of heroes; the scan stops at the first hero that
        /// CheckHero flags.
        /// </summary>
        public override int GetCount()
        {
            var heroes = HeroManager.GetList();
            for (int i = 0; i < heroes.Count; i++)
            {
                var item = heroes[i];
                if (CheckHero(item) == 1)
                {
                    return 1;
                }
            }
            return 0;
        }

    }
}

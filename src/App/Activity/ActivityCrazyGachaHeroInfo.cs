/*
 * Holds gacha results for a gacha activity as drop ids that become displayable hero entries. Each
 * ActivityCrazyGachaHeroInfo resolves its drop id into a GachaResultItemInfo only when info is
 * first read, and attaches a HeroInfo when the item type maps to a unit. ActivityCrazyGachaSubInfo
 * stores result batches: saveDict holds numbered saved batches and lastList holds the most recent
 * batch. The uint overload of AddGacha wraps raw drop ids and hands them to the list overload.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using UnityEngine;
using Dalnoro.App.Gacha;

namespace Dalnoro.App.Activity {
    public class ActivityCrazyGachaHeroInfo {
        public uint dropId = 0;

        private GachaResultItemInfo _info = null;
        public GachaResultItemInfo info {
            get {
                // Builds and caches the item on first read; if GetGacha returns null, the lookup
                // is repeated on each later read.
                if (_info == null) _info = GetGacha();
                return _info;
            }
        }

        private GachaResultItemInfo GetGacha() {
            var dropDefinition = GachaDefined.GetInstance().GetGachaDropDefinition(dropId);
            if (dropDefinition != null) {
                GachaResultItemInfo info = new GachaResultItemInfo();
                info.type = dropDefinition.type;
                info.number = dropDefinition.number;
                info.itemId = dropDefinition.itemId;
                // Fills heroInfo before the item is returned, so a cached item already has its
                // hero resolved when that lookup succeeds.
                ToHeroInfo(info);
                return info;
            }
            return null;
        }

        public void ToHeroInfo(GachaResultItemInfo info) {
            // Does nothing if a hero is already attached. On a failed lookup, or a type other than
            // 11 or 7, heroInfo stays null.
            if (info.heroInfo == null) {
                var heroInfo = new HeroInfo();
                if (info.type == 11) {
                    // For type 11, itemId keys an activation definition, and that definition
                    // supplies both the unitId and the rank.
                    var unitActivationDefinition = UnitDefined.GetInstance().GetActivationDefinition(info.itemId);
                    if (unitActivationDefinition != null) {
                        heroInfo.unitId = unitActivationDefinition.unitId;
                        heroInfo.rank = unitActivationDefinition.rank;
                        info.heroInfo = heroInfo;
                    } else {
                        Debug.LogWarning("ActivityCrazyGachaHandler ToHeroInfo UnitActivationDefinition:" + info.itemId);
                    }
                } else if (info.type == 7) {
                    // For type 7, itemId is used directly as the unit id and the rank is read from
                    // that unit's definition.
                    heroInfo.unitId = info.itemId;
                    if (heroInfo.definition != null) {
                        heroInfo.rank = heroInfo.definition.rank;
                        info.heroInfo = heroInfo;
                    } else {
                        Debug.LogWarning("ActivityCrazyGachaHandler ToHeroInfo UnitDefinition:" + info.itemId);
                    }
                }
            }
        }
    }

    public class ActivityCrazyGachaSubInfo {
        public uint subId = 0;
        public byte type = 0;

        public int selectIndex = -1;

        public int times = 0;

        public Dictionary<int, List<ActivityCrazyGachaHeroInfo>> saveDict = new Dictionary<int, List<ActivityCrazyGachaHeroInfo>>();
        public List<ActivityCrazyGachaHeroInfo> lastList = new List<ActivityCrazyGachaHeroInfo>();

        public void ClearSave() {
            saveDict.Clear();
        }

        public void ClearLast() {
            lastList.Clear();
        }

        public void AddGacha(List<ActivityCrazyGachaHeroInfo> addList, bool isSave) {
            // OldType keeps one saved batch or one last batch, chosen by isSave. Other types
            // append every batch to saveDict and also replace lastList, ignoring isSave.
            if (type == ActivityCrazyGachaDefinition.OldType) {
                if (isSave) {
                    saveDict.Clear();
                    var tempSaveList = new List<ActivityCrazyGachaHeroInfo>();
                    tempSaveList.AddRange(addList);
                    // Clearing first makes saveDict.Count zero, so the single saved batch always
                    // lands under key 0.
                    saveDict[saveDict.Count] = tempSaveList;
                } else {
                    lastList.Clear();
                    lastList.AddRange(addList);
                }
            } else {
                var tempSaveList = new List<ActivityCrazyGachaHeroInfo>();
                tempSaveList.AddRange(addList);
                // Keys follow the count, so batches are stored under 0, 1, 2 and so on in arrival
                // order.
                saveDict[saveDict.Count] = tempSaveList;
                lastList.Clear();
                lastList.AddRange(addList);
            }
        }

        public void AddGacha(List<uint> addList, bool isSave) {
            var tempList = new List<ActivityCrazyGachaHeroInfo>();
            for (int i = 0; i < addList.Count; i++) {
                var info = new ActivityCrazyGachaHeroInfo();
                info.dropId = addList[i];
                tempList.Add(info);
            }
            AddGacha(tempList, isSave);
        }

    }
}

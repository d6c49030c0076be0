/*
 * Shows weekly Taixu Mirage statistics: a date-range header, a drop-down of earlier weeks, and one
 * row per building listing gained items. Awake binds each row to a building type and to item ids
 * it always shows. Choosing a week first shows data from TaixuMirageManager.GetPropLogInfo. It
 * then asks the server through ReqPropLogInfo when nothing is cached or the week is the current
 * one, and replies come back through OnPropLogInfoBack. Weeks start on Monday at server-local
 * midnight. Each week key is that start passed through ToTimestamp minus the server time zone.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using System.Collections.Generic;
using System;
using Dalnoro.Defined;
using Dalnoro.App.Utils;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Cache;

namespace Dalnoro.Module {
    public class TaixuMirageStaticsPanel : IGameHotFixPanelInterface {
        UILabel timeNow;
        GameObject timeBtn;

        GameObject dropMenu;
        Transform[] timesChooseItem;

        List<TaixuMirageStaticsBuildingItem> buildingItem = new List<TaixuMirageStaticsBuildingItem>();

       
        public override void Awake() {
            maskClickClose = false;

            timeNow = transform.Find("timeItem/nowTimeLabel").GetComponent<UILabel>();
            timeBtn = transform.Find("timeItem").gameObject;
            dropMenu = transform.Find("DropBarBg").gameObject;

            var objParent = transform.Find("DropBarBg/TimeList");
            timesChooseItem = new Transform[objParent.childCount];
            for(int i = 0; i < objParent.childCount; i++) {
                timesChooseItem[i] = objParent.GetChild(i);
            }

            var staticsParent = transform.Find("DataGroup");
            for(int i = 0; i < staticsParent.childCount; i++) {
                // Rows are bound by child position below, so DataGroup needs at least seven
                // children in this order.
                var component = staticsParent.GetChild(i).gameObject.transform.AddHotfixItemComponent<TaixuMirageStaticsBuildingItem>();
                buildingItem.Add(component);
            }
            buildingItem[0].Init(5, new uint[]{ 1 });

            buildingItem[1].Init(6, new uint[]{ 2 });

            buildingItem[2].Init(7, new uint[] { 207 });

            buildingItem[3].Init(3, new uint[]{ HotfixItemFixedId.SevenStone, HotfixItemFixedId.Wood});

            buildingItem[4].Init(9, new uint[] { 1 });
            buildingItem[5].Init(10, new uint[]{ HotfixItemFixedId.SoulSand, HotfixItemFixedId.SevenStone, HotfixItemFixedId.Wood });

            buildingItem[6].Init(8, new uint[]{ 1, HotfixItemFixedId.AnimalSpirit, 
                HotfixItemFixedId.PetUpgrade, HotfixItemFixedId.PetExchange});
        }

        void RefreshTimeCurChoose() {
            GetDay(out DateTime now, out DateTime weekStart);
            // A value of 0 covers this Monday up to now. A value of k covers the Monday k weeks
            // back up to one second before the Monday k - 1 weeks back, which formats as the
            // Sunday before it. For example, with weekStart on day d and k = 1, the range runs
            // from day d - 7 to day d - 1.
            if(curChoose == 0) {
                timeNow.text = weekStart.ToString("yyyy-MM-dd ") + "---" + now.ToString("yyyy-MM-dd ");
            } else {
                timeNow.text = weekStart.AddDays(-7 * curChoose).ToString("yyyy-MM-dd ") + "---" + weekStart.AddDays(-7 * (curChoose - 1)).AddSeconds(-1).ToString("yyyy-MM-dd ");
            }
        }

        private static void GetDay(out DateTime now, out DateTime weekStart) {
            now = TimeManager.GetServerLocalDateTime();
            var toadyStart = TimeManager.serverLocalTodayStart;
            // DayOfWeek counts Sunday as 0. On other days, Monday is DayOfWeek - 1 days back
            // (Wednesday, 3, goes back 2). On Sunday it is 6 days back.
            if(toadyStart.DayOfWeek != DayOfWeek.Sunday) {
                weekStart = toadyStart.AddDays(-(int)toadyStart.DayOfWeek + 1);
            } else {
                weekStart = toadyStart.AddDays(-6);
            }
        }

        void RefreshTimeChoose() {
            GetDay(out DateTime now, out DateTime weekStart);
            // Entry i of the drop-down stands for the week i weeks back and gets the same label
            // that RefreshTimeCurChoose would give it.
            for (int i = 0; i < timesChooseItem.Length; i ++) {
                var label = timesChooseItem[i].Find("timeLabel").GetComponent<UILabel>();
                if(i == 0) {
                   label.text = weekStart.ToString("yyyy-MM-dd ") + "---" + now.ToString("yyyy-MM-dd ");
                } else {
                    label.text = weekStart.AddDays(-7 * i).ToString("yyyy-MM-dd ") + "---" + weekStart.AddDays(-7 * (i-1)).AddSeconds(-1).ToString("yyyy-MM-dd ");
                }
            }
        }



        public override void Init(object obj = null, bool isResume = false) {
            OnChooseTime(0);
        }


        void RefreshInfo(TaixuMiragePropLogInfo info) {
            foreach (var item in buildingItem) {
                item.Show(info);
            }
        }



        public override void OnClose(GameObject button = null) {
        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
            UIEventListener.Get(timeBtn).onClick -= OnClickTime;
            for(int i = 0; i < timesChooseItem.Length; i++) {
                UIEventListener.Get(timesChooseItem[i].gameObject).onClick -= OnClickTimeChoose;
            }
            TaixuMirageManager.OnPropLogInfoBack -= OnLogBack;
        }

        private void OnLogBack(TaixuMiragePropLogInfo obj) {
            // A late reply for a week other than the chosen one is left to the cache.
            GetDay(out DateTime now, out DateTime weekStart);
            // The key is built exactly as in OnChooseTime. The two expressions must stay
            // identical, or every reply is dropped.
            if (obj.startTime != weekStart.AddDays(-7 * curChoose).ToTimestamp() - TimeManager.serverTimeZone) {
                return;
            }
            RefreshInfo(obj);
        }

        public override void OnEnable() {
            UIEventListener.Get(timeBtn).onClick += OnClickTime;
            for (int i = 0; i < timesChooseItem.Length; i++) {
                UIEventListener.Get(timesChooseItem[i].gameObject).onClick += OnClickTimeChoose;
            }
            TaixuMirageManager.OnPropLogInfoBack += OnLogBack;
        }

        void OnClickTimeChoose(GameObject go) {
            for (int i = 0; i < timesChooseItem.Length; i++) {
                // The index of the clicked entry becomes the number of weeks back.
                if (go == timesChooseItem[i].gameObject) {
                    OnChooseTime(i);
                }
            }
        }

        /// <summary>
        /// Weeks back from the current week, where 0 is the current week. It is set only by
        /// OnChooseTime, which Init calls with 0.
        /// </summary>
        int curChoose;
        void OnChooseTime(int i) {
            curChoose = i;
            dropMenu.gameObject.SetActive(false);

            RefreshTimeCurChoose();

            GetDay(out DateTime now, out DateTime weekStart);

            var info = TaixuMirageManager.GetPropLogInfo(weekStart.AddDays(-7 * curChoose).ToTimestamp() - TimeManager.serverTimeZone);
            if(info != null) {
                RefreshInfo(info);
                //now有动态数据要请求
                if (curChoose == 0) {
                    TaixuMirageManager.ReqPropLogInfo(weekStart.AddDays(-7 * curChoose).ToTimestamp() - TimeManager.serverTimeZone, now.ToTimestamp() - TimeManager.serverTimeZone);
                }
            } else {
                // With nothing cached, the rows first show their fixed items at zero. The whole
                // week is then requested, ending one second before the next Monday. For the
                // current week, curChoose - 1 is -1, so that end lies seven days after weekStart,
                // which is past now.
                RefreshInfo(null);
                TaixuMirageManager.ReqPropLogInfo(weekStart.AddDays(-7 * curChoose).ToTimestamp() - TimeManager.serverTimeZone
                    , weekStart.AddDays(-7 * (curChoose - 1)).AddSeconds(-1).ToTimestamp() - TimeManager.serverTimeZone);
            }
        }


        void OnClickTime(GameObject go) {
            dropMenu.gameObject.SetActive(true);
            RefreshTimeChoose();
        }

        public override void Start() {
        }
    }


    /// <summary>
    /// One row of the statistics panel: a building name and a grid of item slots for one building
    /// type.
    /// </summary>
    public class TaixuMirageStaticsBuildingItem : IGameHotFixItemInterface {
        UILabel nameLabel;

        List<TaixuMirageStaticsGetItem> items = new List<TaixuMirageStaticsGetItem>();

        public uint[] fixedShowItem;

        byte buildingType;

        public override void Awake() {
            nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
            var iconParent = transform.Find("Grid");
            for(int i = 0; i < iconParent.childCount; i++) {
                var item = iconParent.GetChild(i).AddHotfixItemComponent<TaixuMirageStaticsGetItem>();
                items.Add(item);
            }
        }

        /// <summary>
        /// The name comes from the building definition. Types 9 and 10 fall back to fixed localized
        /// names, and any other type without a definition keeps its current label.
        /// </summary>
        public void Init(byte buildingType, UInt32[] itemShow) {
            var def = TaixuMirageBuildDefined.GetInstance().GetDef(buildingType);
            this.buildingType = buildingType;
            fixedShowItem = itemShow;
            if(def != null) {
                nameLabel.text = def.name;
            }else if(buildingType == 10) {
                nameLabel.text = LangDefined.GetText("游离三界");
            } else if(buildingType == 9) {
                nameLabel.text = LangDefined.GetText("黄金矿场");
            }
        }

        /// <summary>
        /// Slots are filled in two passes over one list of the building's entries. The first
        /// fixedShowItem.Length slots show the listed ids, using the matching type-5 entry or a
        /// zero count, and each used entry is removed so it is not shown twice. The remaining slots
        /// take the leftover entries in order and are hidden once the list runs out. For example,
        /// fixed [1] with entries (1, type 5, 30) and (X, type 2, 4) over three slots shows 1 with
        /// 30, X with 4, and a hidden slot.
        /// </summary>
        public void Show(TaixuMiragePropLogInfo info) {
            var infos = new List<PropInfo>();
            if (info != null) {
                var buildInfo = info.buildings.Find(p => p.type == buildingType);
                if(buildInfo != null) {
                    infos.AddRange(buildInfo.propInfos);
                }
            }
            for(int i = 0; i < items.Count; i++) {
                if(fixedShowItem != null && i < fixedShowItem.Length) {
                    items[i].gameObject.SetActive(true);
                    var showItem = infos.Find(p => p.id == fixedShowItem[i] && p.type == 5);
                    if(showItem != null) {
                        items[i].Show(showItem.id, showItem.type, showItem.count);
                        infos.Remove(showItem);
                    } else {
                        items[i].Show(fixedShowItem[i], 5, 0);
                    }
                } else {
                    if(infos.Count > 0) {
                        items[i].gameObject.SetActive(true);
                        var showItem = infos[0];
                        items[i].Show(showItem.id, showItem.type, showItem.count);
                        infos.Remove(showItem);
                    } else {
                        items[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
        }

        public override void OnEnable() {
        }

        public override void Start() {
        }
    }

    /// <summary>
    /// One count label with an icon borrowed from the shared icon pool while enabled. Show draws
    /// nothing while no icon is held.
    /// </summary>
    public class TaixuMirageStaticsGetItem : IGameHotFixItemInterface {
        UILabel countLabel;
        CommonIcon icon;

        public override void Awake() {
            countLabel = transform.GetComponent<UILabel>();
        }

        public void Show(UInt32 id, uint type, uint count) {
            if (icon != null) {
                icon.SetSize(50, 50);
                UIUtil.UpdateIconShow(icon, id, (byte)type, 0, false, icon.gameObject, TipsTriggerType.ShowDefaultTips, 2);
                icon.isShowBorder = false;
                countLabel.text = TextUtil.ShowGetNum(count); 
            }
        }

        public override void OnDisable() {
            if(icon != null) {
                // Returning the icon to the pool and clearing the reference lets OnEnable take a
                // fresh one next time.
                GameObjectPoolManager.ManualDropToCache(icon);
                icon = null;
            }
        }

        public override void OnEnable() {
            if(icon == null) {
                icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("itemIcon").gameObject, icon);
            }
        }

        public override void Start() {
        }

        public override void OnDestory() {
        }
    }
}

/*
 * Shows one building as a list entry: its name, its level, a lock while it has no info and, for
 * entries that have an ItemGet child, a collectable output icon whose amount comes from the time
 * since the last collection. Init stores the building id and the optional info, then calls
 * RefreshUI. RefreshUI also registers SecondsInvoke on Tick so that RefreshItemGet redraws the
 * output on each callback, and RefreshItemGet uses the static GetCanGet for the amount. A click
 * either runs the unlock flow (cost check, confirmation, ReqBuildLevelUp) or opens the building
 * info panel. OnBuildLevelUp and OnBuildAwardGet from TaixuMirageManager redraw the entry
 * afterwards.
 */
using Qingame.Utils;
namespace Dalnoro.Module
{
    using UnityEngine;
    using UI;
    using Hotfix;
    using App.TaixuMirage;
    using Enums;
    using App.User;
    using Defined;
    using Utils;
    using App.Util;
    using App.Utils;
    using App.TimeDate;
    using System;
    using App.UI;
    using App.Notify;
    using App.Property;

    public class TaixuMirageBuildItem : IGameHotFixItemInterface
    {
        UILabel _nameLabel;
        UILabel _levelLabel;
        /// <summary>
        /// Null while the building has no record: RefreshUI shows that as level 0 and locked, and
        /// OnCLick treats it as not yet built.
        /// </summary>
        TaixuMirageBuildInfo _info;
        /// <summary>
        /// Key into TaixuMirageBuildDefined for the name and level definitions. Building 8 also
        /// gets the notify widget and the unlock rule tied to building 1.
        /// </summary>
        uint _buildid;
        Transform _itemGet;
        ItemIconLoad _icon;
        UILabel _numLabel;
        GameObject _lock;
        GameObject _redPoint;

        public override void Awake()
        {
            _nameLabel = transform.Find("BuidingInfoGroup/nameLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("BuidingInfoGroup/levelLabel").GetComponent<UILabel>();
            _itemGet = transform.Find("BuidingInfoGroup/ItemGet");
            // ItemGet is optional in the prefab. The icon, count label and red point are looked up
            // only when it exists, which is why every later use checks _itemGet first.
            if (_itemGet != null) 
            {
                _icon = _itemGet.Find("Icon").AddComponent<ItemIconLoad>();
                _numLabel = _itemGet.Find("Icon/NumLabel").GetComponent<UILabel>();
                _redPoint = _itemGet.Find("RedPoint").gameObject;
            }
            
            _lock = transform.Find("BuidingInfoGroup/Lock").gameObject;
        }

        public void Init(uint mirageBuildingId, TaixuMirageBuildInfo info = null)
        {
            this._info = info;
            this._buildid = mirageBuildingId;
            RefreshUI();
            
        }

        void RefreshUI() 
        {
            // A missing info shows the raw "lv.0" text and the lock. Otherwise the level goes
            // through the localised format and the lock is hidden.
            if (_info == null)
            {
                _levelLabel.text = "lv.0";
                _lock.SetActive(true);
            }
            else 
            {
                _levelLabel.text = string.Format(LangDefined.GetText("lv.{0}"), _info.level);
                _lock.SetActive(false);
            }

            TaixuMirageBuildDefinition _def = TaixuMirageBuildDefined.GetInstance().GetDef(_buildid);

            _nameLabel.text = _def.name;

            if (_itemGet != null)
            {
                // The group and red point start hidden and are shown again only by RefreshItemGet
                // when output is ready.
                _itemGet.gameObject.SetActive(false);
                _redPoint.SetActive(false);
                // Removing before adding keeps a single registration when RefreshUI runs again, as
                // it does from OnBuildLevelUp after Init.
                Tick.RemoveSecondsInvoke(SecondsInvoke);
                Tick.AddSecondsInvoke(SecondsInvoke);
               
                RefreshItemGet();
            }
            else
            {
                // Entries without ItemGet have nothing to tick.
                Tick.RemoveSecondsInvoke(SecondsInvoke);
            }

            // Only building 8 attaches a notify round tip to its own RedPoint. The widget key
            // concatenates the number with the object name as a string, so each entry instance
            // gets its own key.
            if (_buildid == 8) 
            {
                var type = 10073;
                NotifyInfo info = new NotifyInfo();
                info.attachObject = transform.Find("BuidingInfoGroup/RedPoint").gameObject;
                info.type = type;
                UIManager.ShowWidget("NotifyRoundTip", type + this.gameObject.name, info);
            }
        }

        /// <summary>
        /// Returns the amount collectable now from info's level definition: one param2 portion per
        /// full param3 seconds since lastTime, capped at param4. flag means at least one interval
        /// has passed, and isMax means the cap was reached. Example: 125 s elapsed with param3 60,
        /// param2 30 and param4 50 gives n 2 and 60, which is capped to 50 with isMax true. 100 s
        /// gives n 1, 30 and isMax false. Elapsed time is truncated to whole seconds, and info and
        /// levelDef are dereferenced without checks.
        /// </summary>
        public static long GetCanGet(TaixuMirageBuildInfo info, out bool flag, out bool isMax)
        {
            flag = false;
            isMax = false;
            long totalSeconds = 0;
            TimeSpan ts = TimeManager.GetServerLocalDateTime() - info.lastTime;

            TaixuMirageBuildLvDefinition lvDef = info.levelDef;

            int elapsed = ((int)ts.TotalSeconds);
            int param3 = StringExtend.ToInt32(lvDef.param3);
            if (elapsed > param3)
            {
                flag = true;
                // A param3 of zero or below fails here; elapsed > param3 guards only against
                // negatives being divided.
                int n = elapsed / param3;
                int param2 = StringExtend.ToInt32(lvDef.param2);
                long param4 = StringExtend.ToInt32(lvDef.param4);
                totalSeconds = n * param2;
                if (totalSeconds >= param4)
                {
                    isMax = true;
                    totalSeconds = param4;
                }
            }
            return totalSeconds;
        }

        void RefreshItemGet() 
        {
            // isGet is set only through GetCanGet's flag, so any path that skips that call ends in
            // the hide block below.
            bool isGet = false;
            if (_itemGet != null && this._info != null)
            {

                TaixuMirageBuildLvDefinition lvDef = this._info.levelDef;
                // Only level definitions of type 5 yield collectable output. Other buildings keep
                // the group hidden.
                if (lvDef != null && lvDef.type == 5)
                {
                    var time = StringExtend.ToInt32(lvDef.param3);
                    TimeSpan ts = TimeManager.GetServerLocalDateTime() - this._info.lastTime;
                    // This is the same elapsed-versus-param3 test as in GetCanGet, so when it
                    // passes, GetCanGet normally reports flag true and the group stays visible.
                    if ((int)ts.TotalSeconds > time)
                    {
                        long totalSeconds = GetCanGet(_info, out isGet,out bool isMax);
                        // The red point marks a full store, meaning the param4 cap was reached.
                        _redPoint.SetActive(isMax);
                        // The icon is loaded only when the group turns visible, while the count
                        // label is rewritten on every refresh.
                        if (!_itemGet.gameObject.activeSelf)
                        {
                            _itemGet.gameObject.SetActive(true);
                            var itemId = StringExtend.ToUInt32(lvDef.param1);
                            _icon.Init(itemId);
                        }
                        _numLabel.text = TextUtil.ShowGetNum(totalSeconds);

                    }
                }
            }
            if (!isGet && _itemGet != null) 
            {
                _itemGet.gameObject.SetActive(false);
                _redPoint.SetActive(false);
            }
        }

        void SecondsInvoke() 
        {           
            RefreshItemGet();
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Undoes everything OnEnable added, plus the Tick callback that RefreshUI registers.
        /// OnEnable does not add that callback back, so the count ticks again only after RefreshUI
        /// runs.
        /// </summary>
        public override void OnDisable()
        {
            TaixuMirageManager.OnBuildLevelUp -= OnBuildLevelUp;
            UIEventListener.Get(this.gameObject).onClick -= OnCLick;
            Tick.RemoveSecondsInvoke(SecondsInvoke);

            if (_itemGet != null)
            {
                UIEventListener.Get(_itemGet.gameObject).onClick -= OnGetClick;
            }

            TaixuMirageManager.OnBuildAwardGet -= OnBuildAwardGet;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnCLick;

            if (_itemGet != null)
            {
                UIEventListener.Get(_itemGet.gameObject).onClick += OnGetClick;
            }

            TaixuMirageManager.OnBuildAwardGet += OnBuildAwardGet;
            TaixuMirageManager.OnBuildLevelUp += OnBuildLevelUp;
        }

        /// <summary>
        /// Only the output part is redrawn after a collection, and only for entries with ItemGet.
        /// </summary>
        void OnBuildAwardGet() 
        {
            if (_itemGet != null) 
            {
                RefreshItemGet();
            }
        }

        /// <summary>
        /// Collection goes through TaixuMirageManager for all buildings at once and requires this
        /// entry to have info.
        /// </summary>
        void OnGetClick(GameObject go) 
        {
            if (_itemGet != null && _info != null)
            {
                TaixuMirageManager.GetBuildAllAward();
            }
        }


        public override void Start()
        {
        }

        /// <summary>
        /// Building 8 stays locked until building 1 reaches HotProjectDefined.alchemyOpenLevel.
        /// Past that point, and for other buildings, an unbuilt entry runs the unlock flow and a
        /// built one opens TaixuMirageBuildingInfoPanel.
        /// </summary>
        public void OnCLick(GameObject btn)
        {
            bool isAlchemy = (_buildid == 8);

            if (isAlchemy)
            {
                uint openLevel = HotProjectDefined.alchemyOpenLevel;
                var catBuildInfo = TaixuMirageManager.GetBuildInfoById(1);
                TaixuMirageBuildDefinition catDef = TaixuMirageBuildDefined.GetInstance().GetDef(1);
                TaixuMirageBuildDefinition def = TaixuMirageBuildDefined.GetInstance().GetDef(_buildid);

                if (catBuildInfo != null && catBuildInfo.level >= openLevel)
                {
                    // Unbuilt: each first-level cost is checked in order, and the first item the
                    // player lacks shows a float tip with the needed count and name, then stops.
                    if (_info == null || _info.level == 0)
                    {
                        TaixuMirageBuildLvDefinition firstLvItemNeed = TaixuMirageBuildDefined.GetInstance().GetLevelDef(_buildid, 1);
                        string itemName = "";
                        bool hasNoCost = true;
                        for (int i = 0; i < firstLvItemNeed.levelupItemIds.Length; i++)
                        {
                            if (firstLvItemNeed.levelupItemNums[i] > 0)
                            {
                                hasNoCost = false;
                            }
                            // Affordable costs are joined as count followed by name with commas.
                            // For example, costs of 5 and 3 for items A and B give "5A,3B". The i
                            // != 0 comma test is correct because the loop stops at the first
                            // shortfall.
                            if (ItemManager.GetItemCount(firstLvItemNeed.levelupItemIds[i]) >= firstLvItemNeed.levelupItemNums[i])
                            {
                                if (i != 0)
                                {
                                    itemName += string.Format(",{0}{1}", firstLvItemNeed.levelupItemNums[i], ItemDefined.GetInstance().GetItemName(firstLvItemNeed.levelupItemIds[i]));
                                }
                                else
                                {
                                    itemName += string.Format("{0}{1}", firstLvItemNeed.levelupItemNums[i], ItemDefined.GetInstance().GetItemName(firstLvItemNeed.levelupItemIds[i]));
                                }
                            }
                            else
                            { 
                                UIManager.ShowFloatTips(LangDefined.GetText(string.Format("需要{0}{1},才能解锁建筑", firstLvItemNeed.levelupItemNums[i], ItemDefined.GetInstance().GetItemName(firstLvItemNeed.levelupItemIds[i]))), 1f);
                                return;
                            }
                        }
                        // When every first-level amount is zero, the request is sent at once
                        // without a dialog. Otherwise the player must confirm spending first.
                        if (!hasNoCost)
                        {
                            UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0},解锁{1}?"), itemName, def.name), (o) =>
                            {
                                TaixuMirageManager.ReqBuildLevelUp(_buildid, 1);
                            });
                            return;
                        }
                        TaixuMirageManager.ReqBuildLevelUp(_buildid, 1);
                        return;
                    }
                    UIManager.ShowModule(HotfixUIModuleName.TaixuMirageBuildingInfoPanel, _buildid);
                    return;
                }
                // Reached when building 1 has no info or is below openLevel. The tip names
                // building 1, the required level and this building.
                UIManager.ShowFloatTips(LangDefined.GetText(string.Format("需要{0}达到LV.{1},才能解锁{2}", catDef.name,openLevel,def.name)), 1f);
            }
            else 
            {
                // Other buildings use the same cost check but always ask for confirmation, even
                // when nothing is spent.
                if (_info == null || _info.level == 0) 
                {
                    TaixuMirageBuildLvDefinition firstLvItemNeed = TaixuMirageBuildDefined.GetInstance().GetLevelDef(_buildid, 1);
                    TaixuMirageBuildDefinition def = TaixuMirageBuildDefined.GetInstance().GetDef(_buildid);
                    string itemName = "";
                    for (int i = 0; i < firstLvItemNeed.levelupItemIds.Length; i++) 
                    {
                        if (ItemManager.GetItemCount(firstLvItemNeed.levelupItemIds[i]) >= firstLvItemNeed.levelupItemNums[i])
                        {
                            if (i != 0)
                            {
                                itemName += string.Format(",{0}{1}", firstLvItemNeed.levelupItemNums[i], ItemDefined.GetInstance().GetItemName(firstLvItemNeed.levelupItemIds[i]));
                            }
                            else 
                            {
                                itemName += string.Format("{0}{1}", firstLvItemNeed.levelupItemNums[i], ItemDefined.GetInstance().GetItemName(firstLvItemNeed.levelupItemIds[i]));
                            }
                        }
                        else 
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText(string.Format("需要{0}{1},才能解锁建筑", firstLvItemNeed.levelupItemNums[i], ItemDefined.GetInstance().GetItemName(firstLvItemNeed.levelupItemIds[i]))), 1f);
                            return;
                        }
                    }

                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("是否消耗{0},解锁{1}?"), itemName, def.name), (o) =>
                    {
                        TaixuMirageManager.ReqBuildLevelUp(_buildid, 1);
                    });
                    return;
                }

                UIManager.ShowModule(HotfixUIModuleName.TaixuMirageBuildingInfoPanel, _buildid);
            }

        }
        /// <summary>
        /// Level-ups of other buildings are ignored. A locked entry has no info, so it fetches the
        /// info and, when the level is now above 0, opens the info panel for the newly unlocked
        /// building. An entry that already had info keeps that object and is only redrawn.
        /// </summary>
        public void OnBuildLevelUp(uint buildId)
        {
            if (buildId == this._buildid) 
            {
                if (_info == null)
                {
                    _info = TaixuMirageManager.GetBuildInfoById(_buildid);
                    if (_info != null && _info.level > 0)
                    {
                        UIManager.ShowModule(HotfixUIModuleName.TaixuMirageBuildingInfoPanel, _buildid);
                    }
                }
                RefreshUI();
            }
        }
    }
}

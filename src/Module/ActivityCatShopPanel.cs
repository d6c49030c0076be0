/*
 * Drives an activity panel with two views: an intro view (_open) that can offer a free reward from
 * a related shop activity, and a shop view (_group) whose preset item slots are filled from the
 * activity's child shop definitions. A player preference stored per activity id and start time
 * chooses the view. The open button sets that preference, plays a screen transition and switches
 * to the shop view. The one-click button opens a buy panel; its OnGetBack result plays item
 * animations, waits getWait seconds, then shows the obtained items. The static getTime marks that
 * wait, and during it refreshes and new purchases are suppressed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCatShopPanel : IGameHotFixActivityPanelInterface
    {
        private UILabel _desLabel;
        private UILabel _timeLabel;

        private GameObject _group;
        private UIScrollView _sv;
        /// <summary>
        /// One entry per ActivityCatShopBuyItemN child found in Awake, in index order; slot j shows
        /// child definition j.
        /// </summary>
        private List<ActivityCatShopItem> _itemList = new List<ActivityCatShopItem>();
        private GameObject _oneButton;

        private GameObject _open;
        private GameObject _openButton;
        private GameObject _joinButton;
        private GameObject _joinCanGet;
        private CommonIcon _joinIcon;
        private UIUnitResView _nullRes;

        private GameObject _helpButton;

        /// <summary>
        /// Payload of the last OnGetBack: the sub ids whose items animate, and the items shown
        /// after the wait. Both are cleared when CoroutineInvoke2 finishes.
        /// </summary>
        private List<ItemGetInfo> _getList;
        private List<uint> _subList;
        private Coroutine _coroutine1;
        private Coroutine _coroutine2;

        /// <summary>
        /// getWait is the lock window in seconds, measured from getTime. getTime is 0 when no
        /// purchase result is pending. Being static, these values are shared by every instance of
        /// this panel.
        /// </summary>
        public static float getWait = 3f;
        public static float animTime = 2.5f;
        public static float getTime = 0;
        
        /// <summary>
        /// Replaces the host panel's _activityInfo by reflection with the manager's current copy.
        /// It redraws the shop view only if that view is visible. The info is always updated, but
        /// the redraw is skipped inside the getWait window so a running item animation is not reset
        /// (getTime 10, now 12: 2 &lt;= 3, skip). CoroutineInvoke2 redraws when the window ends.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            if (activityInfo != null)
            {
                ActivityInfo info = ActivityManager.GetActivityInfo(activityInfo.id);
                if (info != null)
                {
                    ClassPrivateTool.SetPrivateField(panel, "_activityInfo", info);
                    if (Time.time - getTime <= getWait)
                    {
                        return;
                    }
                    if (_group.activeSelf)
                    {
                        RefreshUI(true);
                    }
                }
            }
        }

        /// <summary>
        /// Binds child objects by path. Buy slots are looked up by the names
        /// ActivityCatShopBuyItem0 up to childCount-1, and names not found are skipped. Each slot
        /// found gets a HotfixItem hosting an ActivityCatShopItem, created only when that component
        /// has no panel yet.
        /// </summary>
        public override void Awake()
        {
            this._desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            this._timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            this._group = transform.Find("Group").gameObject;
            this._sv = _group.transform.Find("ScrollView").GetComponent<UIScrollView>();
            for (int i = 0; i < _sv.transform.childCount; i++)
            {
                var item = _sv.transform.Find("ActivityCatShopBuyItem" + i);
                if (item != null)
                {
                    HotfixItem hotfixItem = item.AddComponent<HotfixItem>();
                    if (hotfixItem.panel == null)
                    {
                        hotfixItem.InitWithHotfixName(typeof(ActivityCatShopItem).Name);
                    }
                    ActivityCatShopItem script = hotfixItem.panel as ActivityCatShopItem;
                    this._itemList.Add(script);
                }
            }
            this._oneButton = _group.transform.Find("Panel/OneButton").gameObject;

            this._open = transform.Find("Open").gameObject;
            this._joinButton = _open.transform.Find("JoinButton").gameObject;
            this._joinCanGet = _joinButton.transform.Find("CanGet").gameObject;
            this._openButton = _open.transform.Find("OpenButton").gameObject;
            this._nullRes = _open.transform.Find("Person").AddComponent<UIUnitResView>();

            this._helpButton = transform.Find("HelpButton").gameObject;
        }

        /// <summary>
        /// Shows the time at once, then re-registers the per-second update. Removing first keeps a
        /// repeated Init from registering RefreshTime twice.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            this.RefreshTime();
            Tick.RemoveSecondsInvoke(this.RefreshTime);
            Tick.AddSecondsInvoke(this.RefreshTime);
            this.RefreshUI();
        }

        /// <summary>
        /// Chooses the view. The stored preference flag means the intro was already opened, and
        /// isOpen forces the shop view. Example: flag false and isOpen false gives the intro view
        /// with the unit image and join reward; flag true gives the shop view.
        /// </summary>
        private void RefreshUI(bool isOpen = false)
        {
            bool isFirstOpen = HotfixPlayerPrefsUtil.GetActivityCatShop(activityInfo.id, activityInfo.startTime.ToString());
            // Even after opening, if the related shop's first entry costs nothing and is not fully
            // claimed, the player is sent back to the intro view so the free reward stays
            // reachable. isOpen still overrides this.
            if (isFirstOpen && activityInfo.relationInfo != null)
            {
                ActivityShopDefinition relationDef = activityInfo.relationInfo.definition.childList[0] as ActivityShopDefinition;
                if (!ActivityManager.IsGetAwardOver(relationDef))
                {
                    if (relationDef.costList.list.Count == 0)
                    {
                        isFirstOpen = false;
                    }
                }
            }
            if (!isFirstOpen && !isOpen)
            {
                this._open.SetActive(true);
                this._group.SetActive(false);

                if (activityInfo.definition.unitImgId != 0)
                {
                    _nullRes.Init(activityInfo.definition.unitImgId, 100);
                }
                else
                {
                    _nullRes.Clear();
                }
                RefreshJoin();
            }
            else
            {
                this._group.SetActive(true);
                this._open.SetActive(false);
                // Child j fills slot j. Children beyond the slot count are not drawn, and slots
                // beyond the child count keep whatever they showed before.
                for (int j = 0; j < activityInfo.definition.childList.Count; j++)
                {
                    if (j< this._itemList.Count)
                    {
                        ActivityShopDefinition subInfo = activityInfo.definition.childList[j] as ActivityShopDefinition;
                        this._itemList[j].Init(this.activityInfo, subInfo);
                    }
                }
                this._sv.ResetPosition();
            }
        }
        /// <summary>
        /// The join reward appears only for a related activity of type shop whose first entry
        /// grants items and has an empty cost list. The first granted item becomes the icon.
        /// </summary>
        private void RefreshJoin()
        {
            if (activityInfo.relationInfo == null || activityInfo.relationInfo.definition.type != "shop")
            {
                _joinButton.SetActive(false);
                return;
            }
            ActivityShopDefinition info = activityInfo.relationInfo.definition.childList[0] as ActivityShopDefinition;
            if (info.getList.list.Count > 0 && info.costList.list.Count == 0)
            {
                var awardDef = info.getList.list[0];
                _joinButton.SetActive(true);
                if (_joinIcon == null)
                {
                    // The pooled icon is taken once and kept until OnDisable returns it to the
                    // pool.
                    _joinIcon = GameObjectPoolManager.iconCache.AddComponent(_joinButton.transform.Find("Icon").gameObject);
                }
                _joinIcon.SetSize(80, 80);
                UIUtil.UpdateIcon(_joinIcon, awardDef.id, awardDef.type, awardDef.count, false, true);

                // A count of 1 shows no number on the icon.
                if (awardDef.count == 1)
                {
                    _joinIcon.numLabel = string.Empty;
                }
                // A fully claimed reward selects the icon and hides the CanGet marker.
                _joinIcon.isSelect = ActivityManager.IsGetAwardOver(info);
                this._joinCanGet.SetActive(!_joinIcon.isSelect);
            }
            else
            {
                _joinButton.SetActive(false);
            }
        }

        private void RefreshTime()
        {
            string timeStr;
            ActivityManager.GetActivityTimeDes(out timeStr, this.activityInfo, true);
            this._timeLabel.text = timeStr;
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        /// <summary>
        /// Only the timer is released here; listeners, the pooled icon and coroutines are released
        /// in OnDisable.
        /// </summary>
        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(this.RefreshTime);
        }

        /// <summary>
        /// Undoes OnEnable and Init: it stops the timer, returns the pooled icon, drops listeners
        /// and stops both coroutines. Resetting getTime lets the next opening refresh and buy at
        /// once. A reward popup still waiting in CoroutineInvoke2 is not shown.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(this.RefreshTime);
            if (_joinIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_joinIcon, true);
                _joinIcon = null;
            }
            UIEventListener.Get(_joinButton).onClick -= OnJoinClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;

            UIEventListener.Get(_openButton).onClick -= OnOpenClick;

            UIEventListener.Get(_oneButton).onClick -= this.OnOneClick;
            
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;

            ActivityCatShopBuyPanel.OnGetBack -= OnGetBack;

            if (_coroutine1 != null)
            {
                Tick.StopCoroutineInvoke(_coroutine1);
                _coroutine1 = null;
            }
            if (_coroutine2 != null)
            {
                Tick.StopCoroutineInvoke(_coroutine2);
                _coroutine2 = null;
            }
            getTime = 0;
        }

        /// <summary>
        /// Registers the handlers that OnDisable removes. RefreshTime's timer is registered in
        /// Init, not here.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_joinButton).onClick += OnJoinClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;

            UIEventListener.Get(_openButton).onClick += OnOpenClick;

            UIEventListener.Get(this._oneButton).onClick += this.OnOneClick;

            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityCatShopBuyPanel.OnGetBack += OnGetBack;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        /// <summary>
        /// Reacts only to award results for the related activity, and only while the join button is
        /// shown, updating its claimed state.
        /// </summary>
        private void OnGetActivityAwardEvent(uint id, uint arg2, string arg3)
        {
            if (activityInfo != null && activityInfo.relationInfo != null && activityInfo.relationInfo.id == id)
            {
                if (_joinButton.activeSelf)
                {
                    RefreshJoin();
                }
            }
        }

        /// <summary>
        /// Ignored during the getWait window after a purchase result. Collects entries with awardId
        /// 0 that are not fully claimed, and opens nothing if none are left. Example: three
        /// children, one already claimed, so the buy panel gets the other two.
        /// </summary>
        private void OnOneClick(GameObject go)
        {
            if (Time.time - getTime <= getWait)
            {
                return;
            }
            List<ActivityShopDefinition> getList = new List<ActivityShopDefinition>();
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityShopDefinition subInfo = activityInfo.definition.childList[i] as ActivityShopDefinition;
                if (subInfo.awardId == 0 && !ActivityManager.IsGetAwardOver(subInfo))
                {
                    getList.Add(subInfo);
                }
            }
            if (getList.Count > 0)
            {
                UIManager.ShowModule(HotfixUIModuleName.ActivityCatShopBuyPanel, new object[] { activityInfo, getList });
            }
        }

        /// <summary>
        /// Stores the opened flag first so later RefreshUI calls keep the shop view. It then starts
        /// the screen transition and switches views 0.5 s later. Any earlier pending switch is
        /// stopped so only one runs.
        /// </summary>
        private void OnOpenClick(GameObject go)
        {
            HotfixPlayerPrefsUtil.SetActivityCatShop(activityInfo.id, activityInfo.startTime.ToString());
            UIManager.ShowModule(HotfixUIModuleName.CutTheScreenPanel);
            if (_coroutine1 != null)
            {
                Tick.StopCoroutineInvoke(_coroutine1);
                _coroutine1 = null;
            }
            _coroutine1 = Tick.StartCoroutineInvoke(CoroutineInvoke1());
        }

        IEnumerator CoroutineInvoke1()
        {
            yield return new WaitForSeconds(0.5f);
            RefreshUI(true);
        }

        /// <summary>
        /// Expects object[] { List&lt;uint&gt; sub ids, List&lt;ItemGetInfo&gt; items }. When sub
        /// ids are present, it starts the getWait window, makes sure the shop view is shown and
        /// restarts the animation coroutine. Otherwise it only redraws.
        /// </summary>
        private void OnGetBack(object obj)
        {
            if (obj != null && obj is object[])
            {
                object[] arr = obj as object[];
                _subList = arr[0] as List<uint>;
                _getList = arr[1] as List<ItemGetInfo>;
                if (_subList != null && _subList.Count > 0)
                {
                    getTime = Time.time;
                    if (!_group.activeSelf)
                    {
                        RefreshUI(true);
                    }
                    if (_coroutine2 != null)
                    {
                        Tick.StopCoroutineInvoke(_coroutine2);
                        _coroutine2 = null;
                    }
                    _coroutine2 = Tick.StartCoroutineInvoke(CoroutineInvoke2());
                    return;
                }
                RefreshUI(true);
            }
        }

        /// <summary>
        /// Plays ShowAmin on each slot whose subId was returned, waits getWait seconds, and shows
        /// the obtained items if there are any. It then ends the window and redraws. Example:
        /// _subList {2,5} animates the slots with subId 2 and 5.
        /// </summary>
        IEnumerator CoroutineInvoke2()
        {
            if (_subList != null)
            {
                for (int i = 0; i < _itemList.Count; i++)
                {
                    var item = _itemList[i];
                    if (_subList.Contains(item.subId))
                    {
                        item.ShowAmin();
                    }
                }
            }
            yield return new WaitForSeconds(getWait);

            if (_getList != null && _getList.Count > 0)
            {
                UIManager.ShowModule("ItemGetPanel", new object[] { "", _getList, (byte)1 });
            }

            // Clearing getTime before RefreshUI ends the lock that ActivityListInfoToReset and
            // OnOneClick check.
            getTime = 0;
            _getList = null;
            _subList = null;

            RefreshUI(true);
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[] { activityInfo.definition.name, activityInfo.definition.des });
        }

        /// <summary>
        /// Redraws without forcing the shop view, so the stored flag and the free-reward rule
        /// decide which view appears.
        /// </summary>
        private void OnJoinActivityEvent(uint id, uint arg2, string arg3, int? arg4)
        {
            if (id == activityInfo.id)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// Requests the related activity's first-entry reward if it is not fully claimed. If that
        /// activity is no longer in its open state, a float tip is shown instead. The result
        /// arrives through OnGetActivityAwardEvent.
        /// </summary>
        private void OnJoinClick(GameObject go)
        {
            if (activityInfo.relationInfo == null)
            {
                return;
            }
            ActivityShopDefinition info = activityInfo.relationInfo.definition.childList[0] as ActivityShopDefinition;
            if (!ActivityManager.IsGetAwardOver(info))
            {
                if (ActivityManager.GetActivityOpenState(activityInfo.relationInfo) == ActivityOpenState.Activity)
                {
                    ActivityManager.ReqGetActivityAward(activityInfo.relationInfo.id, info.subId);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"));
                }
            }
        }

        public override void Start()
        {
        }
    }
}

/*
 * Drives one row of the layered prize list: for its layer it shows the title, the award icon,
 * whether the layer is current, passed or ahead, and a claim button whose state comes from the
 * activity's prize data. Init reads the layer definition and activity info from the loop info's
 * extended dictionary, and every prize-data read goes through the handler's GetOrAddData for that
 * activity. A click on the current layer's button can claim the award, open the award picker when
 * several awards exist and none is chosen, or, once claimed, ask to move to the next layer. The
 * row redraws on AWARD join events for its activity and redraws its icon when the picker
 * dispatches OnSetLayerAward for its layer.
 */
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class DragonPrizeFloorItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Key for the once-per-day confirmation: read through GetNoAlertTime and handed to the
        /// alert in extraData.
        /// </summary>
        private const byte NEXT_LAYER_NO_ALERT_TYPE = 123;

        private Transform root = null;
        private UILabel layerLabel = null;

        private GameObject getAwardBtn = null;

        private GameObject hasGeted = null;

        private GameObject canGet = null;

        private GameObject cannotGet = null;

        private GameObject redPoint = null;

        private GameObject active = null;

        private GameObject actived = null;

        private GameObject unactive = null;

        private Transform awardRoot = null;

        private GameObject awardSelectRoot = null;

        private GameObject awardEmpty = null;

        private GameObject awardSelect = null;

        private Transform awardIconRoot = null;

        private App.UI.CommonIcon awardIcon = null;

        private App.Activity.ActivityInfo activityInfo = null;

        private Defined.ActivityDragonPrizeDefinition def;

        private App.Activity.AcivityDragonPrizeHandler handler => App.Activity.HotfixActivityManager.activityDragonPrizeHandler;

        /// <summary>
        /// Looked up on every access, so activityInfo must have been set by Init before any refresh
        /// or click.
        /// </summary>
        private App.Activity.AcivityDragonPrizeData data => handler.GetOrAddData(activityInfo.id);
        public override void Awake()
        {
            root = gameObject.transform.Find("Root");
            getAwardBtn = root.Find("GetAwardBtn").gameObject;
            active = root.Find("Active").gameObject;
            actived = root.Find("Activeted").gameObject;
            unactive = root.Find("UnActive").gameObject;
            hasGeted = root.Find("GetAwardBtn/HasGeted").gameObject;
            canGet = root.Find("GetAwardBtn/CanGet").gameObject;
            cannotGet = root.Find("GetAwardBtn/CannotGet").gameObject;
            redPoint = root.Find("GetAwardBtn/RedPoint").gameObject;
            layerLabel = root.Find("NameLabel").GetComponent<UILabel>();

            awardRoot = root.Find("AwardIcon");
            awardSelectRoot = root.Find("AwardIcon/SelectIcon").gameObject;
            awardEmpty = root.Find("AwardIcon/SelectIcon/Empty").gameObject;
            awardSelect = root.Find("AwardIcon/SelectIcon/SelectSp").gameObject;
            awardIconRoot = root.Find("AwardIcon/Icon");

        }

        public override void Init(object obj)
        {
            App.UI.HotfixCurrencyLoopBaseInfo info = obj as App.UI.HotfixCurrencyLoopBaseInfo;
            if (info != null)
            {
                // If obj is not loop info, def and activityInfo keep their previous values.
                def = info.hotfixExtendedDict["Def"] as Defined.ActivityDragonPrizeDefinition;
                activityInfo = info.hotfixExtendedDict["Info"] as App.Activity.ActivityInfo;
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Undoes every subscription made in OnEnable so a recycled row does not stay attached
            // to the global events, and returns the icon to the pool.
            UIEventListener.Get(getAwardBtn).onClick -= ClickAwardBtn;
            UIEventListener.Get(awardSelectRoot).onClick -= ClickSelectBtn;
            App.Activity.ActivityManager.OnJoinActivityEvent -= ActivityManager_OnJoinActivityEvent;
            App.Activity.HotfixActivityManager.activityDragonPrizeHandler.OnSetLayerAward -= OnSetLayerAward;
            if (awardIcon != null)
            {
                App.Cache.GameObjectPoolManager.ManualDropToCache(awardIcon);
                awardIcon = null;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(getAwardBtn).onClick += ClickAwardBtn;
            UIEventListener.Get(awardSelectRoot).onClick += ClickSelectBtn;
            App.Activity.ActivityManager.OnJoinActivityEvent += ActivityManager_OnJoinActivityEvent;
            App.Activity.HotfixActivityManager.activityDragonPrizeHandler.OnSetLayerAward += OnSetLayerAward;
        }

        private void ActivityManager_OnJoinActivityEvent(uint id, uint subid, string type, int? param)
        {
            // Only AWARD joins for this row's activity trigger a full redraw; other join types and
            // activities are ignored.
            if (id == activityInfo.id)
            {
                if (param == (int)Enums.ActivityJoinTypes.AWARD)
                {
                    RefreshUI();
                }
            }
        }

        public override void OnItemSelected(bool flag)
        {
            
        }

        public override void PlayStartTween(float delay, float time)
        {
            
        }

        public override void RefreshUI()
        {
            // RefreshGetAwardBtn runs after RefreshAwardIcon because it sets isSelect on whatever
            // icon that step kept or dropped.
            RefreshTitle();
            RefreshAwardIcon();
            RefreshActive();
            RefreshGetAwardBtn();
        }

        public override void Start()
        {
        }

        private void RefreshTitle()
        {
            layerLabel.text = string.Format(Defined.LangDefined.GetText("第{0}层"), def.layer);
        }

        private void RefreshAwardIcon()
        {

            // selectIndex is the index recorded with the claim; it is used only when the layer is
            // already claimed.
            bool isGetedAward = data.IsGetedAward(def.layer, out int selectIndex);

            bool isMoreAward = false;

            Defined.AwardInfoDefinition awardInfo = null;
            if (def != null && def.awards != null)
            {
                // A single award is always shown. With several, the claimed index wins once
                // claimed, otherwise the index saved by the picker; an index out of range, such as
                // 3 with three awards or -1 when nothing was saved, leaves awardInfo null and
                // shows the empty slot.
                if (def.awards.Count == 1)
                {
                    awardInfo = def.awards[0];
                }
                else if (def.awards.Count > 1)
                {
                    isMoreAward = true;
                    //选工具没满足可领时获得滚轮选择的状态数据
                    int index = -1;
                    if (isGetedAward)
                    {
                        index = selectIndex;
                    }
                    else
                    {
                        index = App.HotfixPlayerPrefsUtil.GetActivityDragonPrizeACurLayerAward(data.ActivityInfo.id, def.layer);
                    }
                    if (index >= 0 && def.awards.Count > index)
                    {
                        awardInfo = def.awards[index];
                    }
                }
            }

            if (isMoreAward)
            {
                //多奖励
                awardSelectRoot.gameObject.SetActive(true);
                if (awardInfo == null)
                {
                    awardEmpty.SetActive(true);
                    awardSelect.SetActive(false);
                    HideIcon();
                }
                else
                {
                    // The selection marker stays visible only while the choice can still be
                    // changed.
                    awardSelect.SetActive(!isGetedAward);
                    awardEmpty.SetActive(false);
                    if (awardIcon == null)
                    {
                        awardIcon = App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(awardIconRoot.gameObject, awardIcon);
                    }
                    // The drag forwarder is added once per pooled icon so dragging on the icon
                    // still scrolls the list.
                    if (awardIcon.GetComponent<UIDragScrollView>() == null)
                    {
                        awardIcon.AddComponent<UIDragScrollView>();
                    }
                    // The icon object is passed to UpdateIcon only once the layer is claimed;
                    // before that null is passed, while the single-award branch below always
                    // passes it.
                    App.UI.UIUtil.UpdateIcon(awardIcon, awardInfo.id, awardInfo.type, awardInfo.count, true, true, 0,
                        isGetedAward ? awardIcon.gameObject : null,
                        Enums.TipsTriggerType.ClickShow);
                }
            }
            else
            {
                awardSelectRoot.gameObject.SetActive(false);
                if (awardInfo == null)
                {
                    HideIcon();
                }
                else
                {
                    if (awardIcon == null)
                    {
                        awardIcon = App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(awardIconRoot.gameObject, awardIcon);
                    }
                    if (awardIcon.GetComponent<UIDragScrollView>() == null)
                    {
                        awardIcon.AddComponent<UIDragScrollView>();
                    }
                    App.UI.UIUtil.UpdateIcon(awardIcon, awardInfo.id, awardInfo.type, awardInfo.count, true, true, 0, awardIcon.gameObject, Enums.TipsTriggerType.ClickShow);
                }
            }
        }

        private void RefreshActive()
        {
            // Layers are compared with CurLayer: for example with CurLayer 4, layer 4 shows
            // active, layers 1 to 3 actived and layer 5 and above unactive.
            bool isCur = data.CurLayer == def.layer;
            bool isOld = data.CurLayer > def.layer;

            if (isCur)
            {
                active.SetActive(true);
                actived.SetActive(false);
                unactive.SetActive(false);
            }
            else if (isOld)
            {
                active.SetActive(false);
                actived.SetActive(true);
                unactive.SetActive(false);
            }
            else
            {
                active.SetActive(false);
                actived.SetActive(false);
                unactive.SetActive(true);
            }


        }

        private void RefreshGetAwardBtn()
        {
            // The button exists only on the current layer, and the red point follows CanGetAward
            // even when the claimed branch wins.
            getAwardBtn.SetActive(def.layer == data.CurLayer);

            bool isGet = data.IsGetedAward(def.layer, out int index);
            bool isCan = data.CanGetAward(def.layer);

            redPoint.SetActive(isCan);

            // Claimed takes priority over claimable; the claimed marker is hidden on the top
            // layer, where EnterNextLayer would return without doing anything.
            if (isGet)
            {
                hasGeted.SetActive(def.layer < data.MaxLayer);
                cannotGet.SetActive(false);
                canGet.SetActive(false);
                if (awardIcon != null)
                {
                    awardIcon.isSelect = true;
                }

            }
            else if (isCan)
            {
                hasGeted.SetActive(false);
                cannotGet.SetActive(false);
                canGet.SetActive(true);
                if (awardIcon != null)
                {
                    awardIcon.isSelect = false;
                }
            }
            else
            {
                hasGeted.SetActive(false);
                cannotGet.SetActive(true);
                canGet.SetActive(false);
                if (awardIcon != null)
                {
                    awardIcon.isSelect = false;
                }
            }
        }
        /// <summary>
        /// 进入下一层
        /// </summary>
        private void EnterNextLayer()
        {
            // Checks run in order: the top layer returns silently, a missing end position shows a
            // float tip, and only then is the NEXT join request sent, after a confirmation unless
            // the no-alert time saved for NEXT_LAYER_NO_ALERT_TYPE falls on today.
            if (def.layer >= data.MaxLayer)
            {
                return;
            }
            if (data.EndPos <= 0)
            {
                App.UI.UIManager.ShowFloatTips(Defined.LangDefined.GetText("终点未找到！不能进入下一层!"));
                return;
            }
            if (!App.TimeDate.TimeManager.IsInTodayTimeLocal(App.Prefs.PrefsManager.GetNoAlertTime(NEXT_LAYER_NO_ALERT_TYPE, 0)))
            {
                //提示
                App.UI.AlertInfo info = new App.UI.AlertInfo();
                info.title = Defined.LangDefined.GetText("提示");
                info.extraData = new object[] { Defined.LangDefined.GetText("今日不再提示"), NEXT_LAYER_NO_ALERT_TYPE };
                info.message = Defined.LangDefined.GetText("进入下一层后不可返回");
                // Only the confirm callback sends the request.
                info.OnConfirm = (p) =>
                {
                    App.Activity.HotfixActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)Enums.ActivityJoinTypes.NEXT);
                };
                App.UI.UIManager.ShowAlert("CanSetStateAlertPanel", info);
            }
            else
            {
                App.Activity.HotfixActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)Enums.ActivityJoinTypes.NEXT);
            }
        }
        /// <summary>
        /// 领奖按钮
        /// </summary>
        /// <param name="go"></param>
        private void ClickAwardBtn(GameObject go)
        {
            if (def.layer != data.CurLayer)
            {
                //客户端保护
                return;
            }
            // selectIndex is 0 for a single award, the picker's saved index for several, and stays
            // -1 when awards is null or empty.
            int selectIndex = -1;
            if (def.awards != null)
            {
                if (def.awards.Count == 1)
                {
                    selectIndex = 0;
                }
                else if (def.awards.Count > 1)
                {
                    //选工具没满足可领时获得滚轮选择的状态数据
                    selectIndex = App.HotfixPlayerPrefsUtil.GetActivityDragonPrizeACurLayerAward(data.ActivityInfo.id, def.layer);
                }
            }
            bool isGet = data.IsGetedAward(def.layer, out int index);
            bool isCan = data.CanGetAward(def.layer);

            // Already claimed means the button advances to the next layer; otherwise a claim needs
            // CanGetAward, and when it is false the click does nothing.
            if (isGet)
            {
                //进入下一层
                EnterNextLayer();
            }
            else if (isCan)
            {
                if (selectIndex >= 0)
                {
                    //检查剩余领取约束
                    if (data.GetAwardLeftTimes(def, selectIndex, out int leftTimes))
                    {
                        // When GetAwardLeftTimes reports no limit the claim goes ahead; a count of
                        // zero or less stops it with an alert.
                        if (leftTimes <= 0)
                        {
                            App.UI.AlertInfo info = new App.UI.AlertInfo();
                            info.message = Defined.LangDefined.GetText("选择的奖励剩余领取次数不足,请重新选择!");
                            App.UI.UIManager.ShowAlert("DefaultAlertPanel", info);
                            return;
                        }
                    }
                    App.Property.PropertyManager.OpenGet();
                    // The index is sent one-based as a string: selectIndex 2 is sent as "3".
                    App.Activity.HotfixActivityManager.ReqJoinActivity(activityInfo.id, 0, (int)Enums.ActivityJoinTypes.AWARD, def.layer, (selectIndex + 1).ToString());
                }
                else if (def.awards != null && def.awards.Count > 1)
                {
                    //打开多选界面
                    ShowSelect();
                }
            }
        }

        private void ClickSelectBtn(GameObject go)
        {
            // After claiming, the choice is fixed, so the picker no longer opens.
            if (data.IsGetedAward(def.layer, out int index))
            {
                //已领取
                return;
            }
            ShowSelect();

        }
        private void ShowSelect()
        {
            ActivityDragonSelfSectionInfo info = new ActivityDragonSelfSectionInfo();
            // The panel opens with the index saved for this definition id and layer, the same key
            // it writes on confirm.
            info.selectIndex = App.HotfixPlayerPrefsUtil.GetActivityDragonPrizeACurLayerAward(def.id, def.layer);
            info.def = def;
            App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.ActivityDragonSelfSectionPanel, info);
        }

        private App.Award.AwardPreviewInfo GetPreviewInfo(bool isGet)
        {
            // canGetAward is always false here; only the description text and hasGetAward depend
            // on isGet, and the list is the layer's full award list.
            App.Award.AwardPreviewInfo info = new App.Award.AwardPreviewInfo();
            if (isGet)
            {
                info.desText = Defined.LangDefined.GetText("奖励已领取");
            }
            else
            {
                info.desText = Defined.LangDefined.GetText("探索出该层终点即可领取奖励");
            }
            info.hasGetAward = isGet;
            info.canGetAward = false;
            info.titleText = Defined.LangDefined.GetText("探索奖励");
            info.list = def.awards;
            return info;
        }

        private void HideIcon()
        {
            // Nulling the field makes the next RefreshAwardIcon fetch a fresh pooled icon.
            if (awardIcon != null)
            {
                App.Cache.GameObjectPoolManager.ManualDropToCache(awardIcon);
                awardIcon = null;
            }
        }

        private void OnSetLayerAward(uint id, int layer, int index)
        {
            // Only the matching definition and layer redraw, and only the icon; the button and
            // active state are left as they are.
            if (def != null && id == def.id && layer == def.layer)
            {

                RefreshAwardIcon();
            }
        }



    }
}

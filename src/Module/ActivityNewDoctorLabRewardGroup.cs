/*
 * Builds and runs a horizontally scrolling reward track for a doctor-lab activity, with a separate
 * preview cell and a claim-all button. Awake finds the scroll view, grid, preview item, button and
 * two lock overlays. SvInit has to run before Init because it gives the scroll view its item
 * prefab and cell size. Init sorts the activity's child definitions by actType 1, 2 and 3 into
 * lists matched by index, wraps each level for the scroll view, picks a focus index and refreshes
 * the locks. While enabled, every scroll item's init event triggers RefreshPreview, and the button
 * gathers every claimable sub-id into one request.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityNewDoctorLabRewardGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Item prefab handed to the scroll view in SvInit; nothing in this class assigns it, so it
        /// must be set before SvInit runs.
        /// </summary>
        public GameObject Item;

        /// <summary>
        /// Added to "RewardScroll" at runtime in Awake; RefreshPreview reads its itemsList of rows
        /// and cells.
        /// </summary>
        private HotfixCurrencyLoopScrollView _sv;

        /// <summary>
        /// Read only for cellWidth and cellHeight in SvInit.
        /// </summary>
        private UIGrid _gird;

        /// <summary>
        /// One show-info per matched actType 1 definition, in the same order as _infoList; the
        /// focus search and OnRewardClick both walk it.
        /// </summary>
        private List<ActivityDoctorLabRewardShowItemInfo> _list = new List<ActivityDoctorLabRewardShowItemInfo>();
        /// <summary>
        /// Matched actType 3 definitions; index j lines up with _list[j] and with the "ex" entry of
        /// the j-th scroll info.
        /// </summary>
        private List<ActivityDoctorLabDefinition> _defList3 = new List<ActivityDoctorLabDefinition>();

        /// <summary>
        /// Fixed cell outside the scroll; isPreview makes its label use the "升至{0}级" format.
        /// </summary>
        private ActivityNewDoctorLabRewardItem _rewardPreview;

        /// <summary>
        /// Init compares this and _activityData by reference to decide whether to rebuild;
        /// OnDisable nulls _activityData, so the first Init after re-enabling always rebuilds.
        /// </summary>
        private ActivityInfo _activityInfo;
        private ActivityDoctorLabData _activityData;

        /// <summary>
        /// Null means the track has not been built; OnDestory sets it back to null to force a
        /// rebuild.
        /// </summary>
        private List<HotfixCurrencyLoopBaseInfo> _infoList;

        private GameObject _rewardBtn;


        /// <summary>
        /// Shown while meal is below MEAL_NORMAL; _superLock2 is shown while group 1 is not
        /// activated.
        /// </summary>
        private GameObject _superLock;
        private GameObject _superLock2;

        /// <summary>
        /// Result of HotActivityDoctorLabHandler.isSeques, or 0 when the activity has no
        /// relationInfo; it is part of the rebuild key in Init.
        /// </summary>
        private uint _sequesId;

        public override void Awake()
        {
            _gird = transform.Find("RewardScroll/Grid").GetComponent<UIGrid>();
            // The preview is hosted by a HotfixCurrencyLoopBaseItem bound by hotfix type name; its
            // panel is then cast back to get the typed item.
            HotfixCurrencyLoopBaseItem item = transform.Find("ActivityNewDoctorLabRewardItem").AddComponent<HotfixCurrencyLoopBaseItem>();
            item.InitWithHotfixName(typeof(ActivityNewDoctorLabRewardItem).Name);
            _rewardPreview = item.panel as ActivityNewDoctorLabRewardItem;
            _rewardPreview.isPreview = true;
            _rewardBtn = transform.Find("RewardBtn").gameObject;

            _sv = transform.Find("RewardScroll").AddComponent<HotfixCurrencyLoopScrollView>();
            // Red-dot type 208, offset 45,20 instead of the defaults 68,22, with no id, so the
            // widget receives the NotifyInfo alone.
            ShowRedNotify(_rewardBtn, 208, null, "NotifyRoundTip", 45, 20);

            _superLock = transform.Find("SuperLock").gameObject;

            _superLock2 = transform.Find("SuperLock2").gameObject;


        }

        /// <summary>
        /// The widget key is the object's name plus the type, e.g. an object named Panel with type
        /// 208 gives "Panel208". A non-null id is sent together with the info as a two-element
        /// array.
        /// </summary>
        private void ShowRedNotify(GameObject target, int type, object id, string typeName = "NotifyRoundTip", int posX = 68, int posY = 22)
        {
            var info = new NotifyInfo();
            info.attachObject = target;
            info.offsetX = posX;
            info.offsetY = posY;
            info.type = type;

            if (id != null)
            {
                UIManager.ShowWidget(typeName, gameObject.name + info.type, new object[] { id, info });
            }
            else
            {
                UIManager.ShowWidget(typeName, gameObject.name + info.type, info);
            }
        }

        public void SvInit()
        {
            // The cell size comes from the grid in the prefab; the scroll view lays cells out
            // horizontally.
            _sv.ConfigScrollView(Item, ArrangeDirection.HORIZONTAL, _gird.cellWidth 
                        , _gird.cellHeight, 0, 1);
        }

        /// <summary>
        /// 初始化面板信息 展示HotfixCurrencyLoopScrollView 处理数据 处理滚动 处理预览
        /// </summary>
        /// <param name="activityInfo">传入的活动信息</param>
        /// <param name="activityData">传入的活动私有数据</param>
        public void Init(ActivityInfo activityInfo, ActivityDoctorLabData activityData)
        {
            // Stays 0 unless relationInfo exists, so a change in relation sequence also counts as
            // a change of data.
            uint sequesId = 0;
            if (activityInfo.relationInfo != null)
            {
                sequesId = HotActivityDoctorLabHandler.isSeques(activityInfo.id);
            }

            //数据重置判断 或 需要排序情况 重置数据
            if (_infoList == null || this._activityInfo != activityInfo || this._activityData != activityData 
                        || this._sequesId != sequesId)
            {
                _infoList = new List<HotfixCurrencyLoopBaseInfo>();
                this._activityInfo = activityInfo;
                this._activityData = activityData;
                this._sequesId = sequesId;

                // Both lists are reused rather than replaced, so references to them stay valid.
                _list.Clear();
                _defList3.Clear();
                List<BaseChildActivityDefinition> _bachilist = _activityInfo.definition.childList;
                List<ActivityDoctorLabDefinition> defList = new List<ActivityDoctorLabDefinition>();
                List<ActivityDoctorLabDefinition> defList2 = new List<ActivityDoctorLabDefinition>();

                // Only definitions whose passHotData matches this sequence string are kept; any
                // actType other than 1, 2 or 3 is dropped.
                string sequences = ActivityRewardShowUtil.GetSequence(_activityInfo).ToString();
                for (int i = 0; i < _bachilist.Count; i++)
                {
                    var bachild = _bachilist[i] as ActivityDoctorLabDefinition;
                    if (bachild.actType == 1)
                    {
                        if (ActivityRewardShowUtil.IsEqualSequce(sequences, bachild.passHotData))
                        {
                            defList.Add(bachild);
                        }

                    }
                    else if (bachild.actType == 2)
                    {
                        if (ActivityRewardShowUtil.IsEqualSequce(sequences, bachild.passHotData))
                        {
                            defList2.Add(bachild);
                        }

                    }
                    else if (bachild.actType == 3)
                    {
                        if (ActivityRewardShowUtil.IsEqualSequce(sequences, bachild.passHotData))
                        {
                            _defList3.Add(bachild);
                        }

                    }

                }

                // This only logs. The loop below indexes defList2 and _defList3 with defList's
                // index, so all three lists need the same length.
                if (defList.Count != defList2.Count || defList2.Count != _defList3.Count)
                {
                    Debug.LogError("ActivityDoctor Error");
                }

                ActivityDoctorLabRewardShowItemInfo targteInfo = null;
                ActivityDoctorLabDefinition exDef = null;
                for (int j = 0; j < defList.Count; j++)
                {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    var rewardInfo = new ActivityDoctorLabRewardShowItemInfo();
                    rewardInfo.Init(_activityInfo, _activityData, defList[j], defList2[j]);
                    // The "info" and "ex" keys are read back by
                    // ActivityNewDoctorLabRewardItem.Init. RefreshPreview relies on uid being the
                    // level and on type 1 marking a focus level.
                    info.hotfixExtendedDict["info"] = rewardInfo;
                    info.hotfixExtendedDict["ex"] = _defList3[j];
                    info.uid = rewardInfo.normalDef.level;
                    info.type = rewardInfo.normalDef.isFocus ? 1 : 0;

                    _infoList.Add(info);
                    // The first focus level seeds the preview right away, so it shows before any
                    // scroll cell fires OnItemInit.
                    if (targteInfo == null && rewardInfo.normalDef.isFocus)
                    {
                        targteInfo = rewardInfo;
                        exDef = _defList3[j];
                    }

                    _list.Add(rewardInfo);
                }

                if (targteInfo != null)
                {
                    _rewardPreview.InitInfo(targteInfo, exDef);
                }

            }

            // Runs on every Init, rebuilt or not. When an extend definition exists for index 0, it
            // overwrites the data's private "def" property.
            var targetDef = HotActivityExtendDefined.GetDoctorLabExtendDef(_activityInfo.id, 0);
            if (targetDef != null)
            {
                ClassPrivateTool.SetPrivateProperty(_activityData, "def", targetDef.def);
            }
            //普通阶段
            int focusIndex = -1;
            // The focus goes to the first level that still has something to do: normal reward
            // unclaimed, super reward unclaimed with the meal open, or, once group 1 is active,
            // the ex reward unclaimed. Example: levels 1 and 2 are fully claimed and level 3's
            // normal reward is not, so focusIndex is 2. If everything is claimed it stays -1.
            bool isActivationGroup1 = HotActivityDoctorLabHandler.IsActivationGroup1(_activityInfo.id);
            for (int i = 0; i < _list.Count; i++)
            {
                ActivityDoctorLabRewardShowItemInfo info = _list[i];
                if (!ActivityManager.IsGetAwardOver(info.normalDef))
                {
                    focusIndex = i;
                    break;
                }
                if (!ActivityManager.IsGetAwardOver(info.superDef))
                {
                    if (info.IsOpenMeal())
                    {
                        focusIndex = i;
                        break;
                    }
                }
                // Bounds guard, since _defList3 may be shorter when the counts mismatch.
                if (isActivationGroup1 && i < _defList3.Count)
                {
                    var def = _defList3[i];
                    if (ActivityManager.IsGetAwardOver(def) == false)
                    {
                        focusIndex = i;
                        break;
                    }
                }
            }
            _sv.Init(_infoList, focusIndex);
            RefreshLock();
        }
        /// <summary>
        /// 刷新权限
        /// </summary>
        private void RefreshLock()
        {
            // Skipped after OnDisable has nulled _activityData.
            if (_activityData != null)
            {
                _superLock.SetActive(_activityData.meal < ActivityDoctorLabData.MEAL_NORMAL);
                _superLock2.SetActive(!HotActivityDoctorLabHandler.IsActivationGroup1(_activityData.activityId));
            }

        }

        public override void OnDestory()
        {
            _infoList = null;
        }

        public override void OnDisable()
        {
            // Unsubscribes from the static event that all items share. Clearing the preview's
            // itemInfo lets the next RefreshPreview re-init it even when it picks the same target.
            ActivityNewDoctorLabRewardItem.OnItemInit -= RefreshPreview;

            UIEventListener.Get(_rewardBtn).onClick -= OnRewardClick;

            _rewardPreview.itemInfo = null;

            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;

            // With the data nulled, server pushes are ignored and the next Init rebuilds.
            _activityData = null;
        }

        public override void OnEnable()
        {
            ActivityNewDoctorLabRewardItem.OnItemInit += RefreshPreview;

            UIEventListener.Get(_rewardBtn).onClick += OnRewardClick;

            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // Only pushes for this track's activity change the locks.
            if (_activityData != null && _activityData.activityId == id)
            {
                RefreshLock();
            }

        }

        /// <summary>
        /// 点击领取按钮
        /// </summary>
        private void OnRewardClick(GameObject go)
        {
            // Claims are only sent while the activity is in the open state.
            if (ActivityManager.GetActivityOpenState(_activityInfo) != ActivityOpenState.Activity)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动未开启"), 1f);
                return;
            }
            List<ActivityDoctorLabRewardShowItemInfo> _list1 = _list;
            List<uint> getIDList = new List<uint>();

            //检测领取计划1：玩家可以领取到的奖励
            for (int i = 0; i < _list1.Count; i++)
            {
                //日常奖励
                if (_list1[i].IsUnlock())
                {
                    // Plan 1 collects, per level, the normal reward once unlocked and the super
                    // reward once super-unlocked, each only if not yet claimed.
                    if (!ActivityManager.IsGetAwardOver(_activityInfo, _list1[i].normalDef))
                    {
                        getIDList.Add(_list1[i].normalDef.subId);
                    }
                }

                //培养奖励
                if (_list1[i].IsSuperUnlock())
                {
                    if (!ActivityManager.IsGetAwardOver(_activityInfo, _list1[i].superDef))
                    {
                        getIDList.Add(_list1[i].superDef.subId);
                    }
                }
            }

            //检测领取计划2：玩家可以领取到的奖励
            if (_activityData != null )
            {
                // Plan 2 collects actType 3 rewards up to the player's current level, but only
                // when group 1 is activated.
                if( HotActivityDoctorLabHandler.IsActivationGroup1(_activityData.activityId) ==true )
                {
                    uint level = _activityData.level;
                    for (int i = 0; i < _defList3.Count; ++i)
                    {
                        var def = _defList3[i];
                        if ((def.actType == 3) && (def.level <= level))
                        {
                            if (!ActivityManager.IsGetAwardOver(_activityInfo, def))
                            {
                                getIDList.Add(def.subId);
                            }
                        }
                    }
                }
            }

            if (getIDList.Count > 0 )
            {
                string extra = StringUtil.UintArrayToString(getIDList.ToArray(), ',');
                // One request: the first id as the sub-id and all ids joined with ',' as extra,
                // e.g. ids 101 and 201 send sub-id 101 with both ids in extra.
                ActivityManager.ReqGetActivityAward(_activityInfo.id, getIDList[0],extra);
            } else {
                UIManager.ShowFloatTips(LangDefined.GetText("没有奖励可以领取"), 1f);
            }
        }

        /// <summary>
        /// 重置预览界面
        /// </summary>
        private void RefreshPreview()
        {
            // Because it starts at 0 and uses a strict "<", a focus entry with uid 0 is never
            // picked. Among the currently created cells, the type-1 entry with the highest uid
            // wins.
            uint minLevel = 0;
            ActivityDoctorLabRewardShowItemInfo targteInfo = null;
            ActivityDoctorLabDefinition exDef = null;
            var itemsList = _sv.itemsList;
            for (int i = 0; i < itemsList.Count; i++)
            {
                var items = itemsList[i];
                for (int j = 0; j < items.Count; j++)
                {
                    var item = items[j];

                    if (item.Info != null && minLevel < item.Info.uid && item.Info.type == 1)
                    {
                        minLevel = item.Info.uid;
                        targteInfo = (item.panel as ActivityNewDoctorLabRewardItem).itemInfo;
                        exDef = (item.panel as ActivityNewDoctorLabRewardItem).exDef;
                    }
                }
            }

            // The preview is re-initialised only when the target changes, so frequent OnItemInit
            // calls do not redraw it for nothing.
            if (targteInfo != null && targteInfo != _rewardPreview.itemInfo)
            {
                _rewardPreview.InitInfo(targteInfo, exDef);
            }
        }

        public override void Start()
        {
        }
    }
}

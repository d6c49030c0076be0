/*
 * Drives the Doctor Lab activity main screen by standing in for methods of
 * ActivityDoctorLabMainGroup. Every field is static, so the screen's transforms, tab bar, current
 * symbol definition and selection state live here and are shared by all handlers. Awake caches
 * child objects, and OnEnable and OnDisable attach and detach the same set of UI and
 * ActivityManager handlers. The public Init decides which tabs appear and then re-selects a tab,
 * which reaches the private Init through OnTabSelectChanged. The private Init rebuilds the paired
 * reward list and then calls RefreshPreview, OnTime and RefreshState.
 */
using UnityEngine;
using System;
using Dalnoro.App.UI;
using Dalnoro.Utils;
using Dalnoro.Enum;
using Dalnoro.App.Util;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Property;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.App.Award;
using Dalnoro.Mount;
using Dalnoro;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Methods marked ReplaceFunction take the place of the same-named methods on
    /// ActivityDoctorLabMainGroup and receive that instance as their first argument; the wxb.Hotfix
    /// fields run the replaced behaviour where it is still wanted.
    /// </summary>
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(ActivityDoctorLabMainGroup))]
    public class HotActivityDoctorLabMainGroup
    {
        static TabBar _tabBar;
        static ActivityDoctorLabMainGroup _labGroup;
        private static List<uint> rewardIds = new List<uint>();
        private static int _realParam = -1;
        /// <summary>
        /// Clamps the tab bar's -1 "nothing selected" state to 0, so callers always get a usable
        /// index.
        /// </summary>
        public static int SelectIdx
        {
            get
            {
                return Mathf.Max(0, _tabBar.SelectIndex);
            }
        }

        /// <summary>
        /// Group of the symbol definition last loaded by the private Init; -1 means nothing is
        /// loaded yet, which makes the public Init load index 0 straight away.
        /// </summary>
        public static int selectGroup = -1;

        static GameObject _unlockBtn;
        static GameObject _levelUpBtn;
        static GameObject _redPoint;
        /// <summary>
        /// Definition for the selected tab, set by the private Init and read by CanBuy; it stays
        /// null until a tab has been loaded.
        /// </summary>
        static ActivityDoctorLabSymDefinition curSymDef;
        static UITexture _personTex;
        static GameObject _closeBtn;
        static UITexture _titleTexture;
        static GameObject _reawardReturnBtn;
        static GameObject _helpBtn;
        /// <summary>
        /// Hooks into the replaced methods; Awake, OnEnable, OnDisable and RefreshState invoke
        /// theirs first so the base setup still runs.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OnTime;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_RefreshState;
        static wxb.Hotfix __Hotfix_RefreshPreview;
        [wxb.ReplaceFunction]
        static void Awake(ActivityDoctorLabMainGroup group)
        {
            __Hotfix_Awake.Invoke(group);
            // The TabBar is added at runtime and kept hidden until the public Init knows how many
            // symbol definitions the activity has.
            _tabBar = group.transform.Find("TabBar").AddComponent<TabBar>();
            _tabBar.Initialize("Item");
            _tabBar.gameObject.SetActive(false);
            _unlockBtn = group.transform.Find("ButtonGrid/UnlockBtn").gameObject;
            _levelUpBtn = group.transform.Find("ButtonGrid/LevelUpBtn").gameObject;
            _redPoint = group.transform.Find("RewardGroup/RewardBtn/RedPoint").gameObject;
            _labGroup = group;

            // Resetting here makes the first Init after Awake take the load-index-0 path.
            selectGroup = -1;
            _personTex = group.transform.Find("PersonTexture").GetComponent<UITexture>();

            // The scroll view is configured only if the base instance has one, using the item
            // template from the PrefabMount and fixed horizontal layout numbers.
            var rewardShowSv = group.GetPrivateField("_rewardShowSv") as ActivityDoctorLabRewardShowSv;
            if (rewardShowSv != null)
            {
                GameObject rewardShowItemTemp = group.transform.GetComponent<PrefabMount>().GetGameObject("ActivityDoctorLabRewardShowItem");
                rewardShowSv.ConfigScrollView(rewardShowItemTemp, ArrangeDirection.HORIZONTAL, 104, 110, 0f, 1, false);
            }

            _closeBtn = group.transform.Find("Title/CloseButton").gameObject;
            _reawardReturnBtn = group.transform.Find("ButtonGrid/RewardBtn").gameObject;
            _titleTexture = group.transform.Find("TitleTexture").GetComponent<UITexture>();
            _helpBtn = group.transform.Find("Title/HelpButton").gameObject;
        }
        /// <summary>
        /// Loads the activity title image. A pending load for the same callback is cancelled first,
        /// so an older request cannot finish later and overwrite the new image. A titleImgId of 0
        /// means there is no image, and the texture is cleared.
        /// </summary>
        static void SetTitleImg()
        {
            if (_titleTexture != null)
            {
                ActivityInfo info = null;
                info = _labGroup.GetPrivateField("_activityInfo") as ActivityInfo;

                UIDynamicLoader loader = _titleTexture.GetComponent<UIDynamicLoader>();
                if (loader != null)
                {
                    loader.Clear();
                }

                AssetManager.PreviewCancelLoad(OnTitleImgIdComplete);


                if (info.definition.titleImgId != 0)
                {
                    AssetManager.PreviewLoad("Preview/Activity", info.definition.titleImgId, OnTitleImgIdComplete, null, LangManager.systemLang, true);
                }
                else
                {
                    _titleTexture.mainTexture = null;
                }
            }


        }

        /// <summary>
        /// Resizes the widget to the texture's pixel size, so the title shows at its native
        /// resolution.
        /// </summary>
        static void OnTitleImgIdComplete(Texture2D tex)
        {
            _titleTexture.mainTexture = tex;
            _titleTexture.width = tex.width;
            _titleTexture.height = tex.height;
        }


        /// <summary>
        /// Same pattern as SetTitleImg, but the image id is read as a string from passHotData under
        /// "unitImgId".
        /// </summary>
        static void SetHeroImg()
        {
            if (_personTex != null)
            {
                ActivityInfo info = null;
                info = _labGroup.GetPrivateField("_activityInfo") as ActivityInfo;

                UIDynamicLoader loader = _personTex.GetComponent<UIDynamicLoader>();
                if (loader != null)
                {
                    loader.Clear();
                }

                
                AssetManager.PreviewCancelLoad(OnHeroIdComplete);
                string unitImgId;
                // A missing key leaves unitImgId null, which falls through to clearing the texture
                // instead of loading.
                info.definition.passHotData.TryGetValue("unitImgId", out unitImgId);

                if(!string.IsNullOrEmpty(unitImgId))
                AssetManager.PreviewLoad("Preview/Activity", unitImgId.ToUInt32(), OnHeroIdComplete, null, LangManager.systemLang, true);
                else
                {
                    _personTex.mainTexture = null;
                }
            }

        }
        static void OnHeroIdComplete(Texture2D tex)
        {
            _personTex.mainTexture = tex;

            _personTex.width = tex.width;
            _personTex.height = tex.height;
        }
        /// <summary>
        /// Writes the countdown label. It shows the red ended text when the activity is no longer
        /// open or when the end time has already passed.
        /// </summary>
        [wxb.ReplaceFunction]
        static void OnTime(ActivityDoctorLabMainGroup source)
        {
            var info = source.GetPrivateField("_activityInfo") as ActivityInfo;
            var timeLabel = source.GetPrivateField("_timeLabel") as UILabel;

            if (info.GetActivityOpenState() != ActivityOpenState.Activity)
            {
                timeLabel.text = TextColorUtil.GetRed(LangDefined.GetText("活动已结束"));
            }
            else
            {
                DateTime endTime = HotActivityDoctorLabHandler.GetEndTime(info);

                TimeSpan offsetTime = endTime - TimeManager.GetServerLocalDateTime();
                // Truncates to whole seconds; an end time 90.7 seconds ahead gives 90, and
                // anything under one second counts as ended.
                int resultSecond = (int)offsetTime.TotalSeconds;
                if (resultSecond > 0)
                {
                    timeLabel.text = LangDefined.GetText("活动重置剩余时间：") + TimeUtil.GetFullOffsetString(resultSecond);
                }
                else
                {
                    timeLabel.text = TextColorUtil.GetRed(LangDefined.GetText("活动已结束"));
                }
            }

        }
        /// <summary>
        /// Each handler attached here is detached in OnDisable; keep both lists in step, or a
        /// re-enabled screen will fire its handlers twice.
        /// </summary>
        [wxb.ReplaceFunction]
        static void OnEnable(ActivityDoctorLabMainGroup source)
        {
            __Hotfix_OnEnable.Invoke(source);
            _tabBar.OnSelectChanged += OnTabSelectChanged;
            ActivityManager.OnJoinActivityEvent += OnActivityJoinResult;
            ActivityManager.OnJionActivityErrorEvent += OnJoinError;
            ActivityManager.OnServicePushActivityChange += OnActivityPush;
            UIEventListener.Get(_levelUpBtn).onClick += OnClickLevelUp;
            UIEventListener.Get(_closeBtn).onClick += OnCloseClick;
            UIEventListener.Get(_reawardReturnBtn).onClick += OnReturenClick;
            UIEventListener.Get(_helpBtn).onClick += OnHelpClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }
        [wxb.ReplaceFunction]
        static void OnDisable(ActivityDoctorLabMainGroup source)
        {
            __Hotfix_OnDisable.Invoke(source);
            _tabBar.OnSelectChanged -= OnTabSelectChanged;
            ActivityManager.OnJoinActivityEvent -= OnActivityJoinResult;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinError;
            ActivityManager.OnServicePushActivityChange -= OnActivityPush;
            UIEventListener.Get(_levelUpBtn).onClick -= OnClickLevelUp;
            UIEventListener.Get(_closeBtn).onClick -= OnCloseClick;
            UIEventListener.Get(_reawardReturnBtn).onClick -= OnReturenClick;
            UIEventListener.Get(_helpBtn).onClick -= OnHelpClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            // Cancels image loads still in flight, so their callbacks do not write into a disabled
            // screen.
            AssetManager.PreviewCancelLoad(OnHeroIdComplete);
            AssetManager.PreviewCancelLoad(OnTitleImgIdComplete);
            // Clearing this makes OnActivityInit do nothing until the public Init supplies related
            // activities again.
            _relateInfo = null;
        }

        static void OnAwardValueChanged(AwardTimesInfo info)
        {

        }
        /// <summary>
        /// Returns to the panel's main group through its private OpenMainGroup; if the button is
        /// not under an ActivityDoctorLabPanel, nothing happens.
        /// </summary>
        static void OnReturenClick(GameObject go)
        {
            ActivityDoctorLabPanel panel = go.GetComponentInParent<ActivityDoctorLabPanel>();
            if (panel != null)
            {
                panel.CallPrivateMethod("OpenMainGroup");
            }
        }

        static void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("DoctorLabTip"));
        }
        static void OnCloseClick(GameObject go)
        {
            UIManager.HideModule("ActivityDoctorLabPanel", true);
        }
        static List<ActivityInfo> _relateInfo;

        /// <summary>
        /// Entry point with fresh activity data. On the first call it loads index 0 directly. It
        /// then decides which tabs are visible and re-selects the tab so the selection handler
        /// rebuilds the content. Finally it reloads the title and hero images.
        /// </summary>
        [wxb.ReplaceFunction]
        public static void Init(ActivityDoctorLabMainGroup source, ActivityInfo activity, ActivityDoctorLabData data, List<ActivityInfo> relateInfo)
        {
            _relateInfo = relateInfo;
            int selectIndex = _tabBar.SelectIndex;
            if (selectGroup < 0)
            {
                Init(0, source, activity, data, relateInfo);
                selectIndex = 0;
            }

            List<ActivityDoctorLabSymDefinition> symDefinition = HotActivityExtendDefined.GetDoctorLabExtendDef(activity.id);
            
            // With one definition or none there is nothing to switch between, so the tab bar stays
            // hidden.
            if (symDefinition.Count <= 1)
            {
                _tabBar.gameObject.SetActive(false);
            }
            else
            {
                _tabBar.gameObject.SetActive(true);
                // Tabs past the definition count are hidden, and the rest depend on VIP level.
                // With definitions needing VIP 0, 2 and 5, four tab items and VIP 2, tabs 0 and 1
                // show while 2 and 3 are hidden.
                for (int i = 0; i < _tabBar.items.Count; i++)
                {
                    if (i >= symDefinition.Count)
                    {
                        _tabBar.items[i].target.SetActive(false);
                    }
                    else
                    {
                        _tabBar.items[i].target.SetActive(UserManager.vipLevel >= symDefinition[i].VipLvl);
                    }
                }
            }
            // Dropping to -1 first means the next assignment is always a change, even when the
            // same index is chosen again.
            _tabBar.SelectIndex = -1;//强制刷新
            _tabBar.SelectIndex = selectIndex < 0 ? 0 : selectIndex;
            SetTitleImg();
            SetHeroImg();
        }
        /// <summary>
        /// Orders by level first and actType second through a combined key; level 3 with actType 2
        /// gives 302, which sorts after 301 and before 401.
        /// </summary>
        static int OnSort(ActivityDoctorLabDefinition x, ActivityDoctorLabDefinition y)
        {
            uint a = x.level * 100 + x.actType;
            uint b = y.level * 100 + y.actType;

            if (a < b)
                return -1;
            else
                return 1;
        }
        /// <summary>
        /// Loads one tab. It stores the activity and data on the base instance, switches the data
        /// to the tab's symbol definition, then builds reward rows from the child definitions that
        /// match both the tab's group and the activity's sequence.
        /// </summary>
        static void Init(int selectIndex, ActivityDoctorLabMainGroup source, ActivityInfo activity, ActivityDoctorLabData data, List<ActivityInfo> relateInfo)
        {
            source.SetPrivateField("_activityInfo", activity);
            source.SetPrivateField("_activityData", data);
            List<BaseChildActivityDefinition> childList = activity.definition.childList;
            List<ActivityDoctorLabDefinition> eachFour = new List<ActivityDoctorLabDefinition>();
            
            curSymDef = HotActivityExtendDefined.GetDoctorLabExtendDef(activity.id, selectIndex);
            data.SetPrivateProperty("def", curSymDef.def);

            data.SetMealParam(selectIndex);
            selectGroup = curSymDef.group;
            string sequce = activity.GetSequence().ToString();
            for (int i = 0; i < childList.Count; i++)
            {
                ActivityDoctorLabDefinition def = childList[i] as ActivityDoctorLabDefinition;

                // The group is compared as a string against the passHotData entry.
                if (curSymDef.group.ToString().Equals(def.passHotData["group"]))
                {
                    if (ActivityRewardShowUtil.IsEqualSequce(sequce, def.passHotData))
                    {
                        if (def.actType == 1)
                        {

                            eachFour.Add(def);
                        }
                    }
                }
            }
            // Each actType 2 entry is inserted right after the first actType 1 entry of the same
            // level; one with no matching level is left out. Type-1 entries at levels 1 and 2 plus
            // type-2 entries at levels 1 and 2 give [1:L1, 2:L1, 1:L2, 2:L2].
            for (int i = 0; i < childList.Count; i++)
            {
                ActivityDoctorLabDefinition def = childList[i] as ActivityDoctorLabDefinition;
                
                if (curSymDef.group.ToString().Equals(def.passHotData["group"]))
                {
                    if (ActivityRewardShowUtil.IsEqualSequce(sequce, def.passHotData))
                    {
                        if (def.actType == 2)
                        {
                            for (int j = 0; j < eachFour.Count; j++)
                            {
                                if (eachFour[j].level == def.level)
                                {
                                    eachFour.Insert(j + 1, def);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            List<ActivityDoctorLabRewardShowItemInfo> dataList = new List<ActivityDoctorLabRewardShowItemInfo>();
            int awardedNum = 0;

            // Consecutive entries form one row of normal and super rewards. A row counts as
            // awarded when either side has finished giving its award.
            for (int i = 0; i < eachFour.Count; i += 2)
            {
                ActivityDoctorLabRewardShowItemInfo info = new ActivityDoctorLabRewardShowItemInfo();
                info.Init(activity, data, eachFour[i], eachFour[i + 1]);
                dataList.Add(info);
                if ((info.normalDef != null && info.normalDef.IsGetAwardOver()) || 
                    (info.superDef != null && info.superDef.IsGetAwardOver()))
                {
                    awardedNum++;
                }
            }

            var rewardShowSv = source.GetPrivateField("_rewardShowSv") as ActivityDoctorLabRewardShowSv;
            rewardShowSv.Init(dataList, awardedNum);

            // Runs after the scroll view is filled, because RefreshPreview reads the rows it has
            // just built.
            source.CallPrivateMethod("RefreshPreview", new object[] { null, null });
            OnTime(source);
            
            RefreshState(source);
            // The unlock button shows only while no meal is bought, meaning meal is at or below
            // MEAL_NONE.
            _unlockBtn.SetActive(data.meal <= ActivityDoctorLabData.MEAL_NONE);
            if (relateInfo != null)
            {
                // The ids of the related activities are passed to ShowRedNotify for the task
                // button, along with the DOCTOR_TASK type and fixed layout values.
                uint[] idArr = new uint[relateInfo.Count];
                for (int i = 0; i < relateInfo.Count; i++)
                {
                    idArr[i] = relateInfo[i].id;
                }
                GameObject _taskBtn = source.GetPrivateField("_taskBtn") as GameObject;
                source.CallPrivateMethod("ShowRedNotify", new object[] { _taskBtn, (int)ActivityType.DOCTOR_TASK, idArr, "NotifyRoundTip", 68, 22 });
            }
            return;
        }

        /// <summary>
        /// Negative indexes, such as the -1 step of a forced refresh, are ignored. The data is
        /// fetched again from the handler, and related activities are rebuilt from relationIds,
        /// skipping ids that ActivityManager does not know.
        /// </summary>
        private static void OnTabSelectChanged(int selectIndex)
        {
            if (_labGroup != null)
            {
                if(selectIndex >= 0)
                {
                    var activity = _labGroup.GetPrivateField("_activityInfo") as ActivityInfo;
                    var data = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(activity.id);
                    uint[] relations = activity.definition.relationIds;
                    List<ActivityInfo> relateInfo = new List<ActivityInfo>();
                    if(relations != null)
                    {
                        for (int i = 0; i < relations.Length; i++)
                        {
                            ActivityInfo info = ActivityManager.GetActivityInfo(relations[i]);
                            if (info != null)
                            {
                                relateInfo.Add(info);
                            }
                        }
                    }
                    Init(selectIndex,_labGroup, activity, data, relateInfo);
                }
            }
        }

        /// <summary>
        /// Re-runs the public Init only when activity info, data and related activities are all
        /// present; after OnDisable the related list is null, so nothing happens.
        /// </summary>
        [wxb.ReplaceFunction]
        static void OnActivityInit(ActivityDoctorLabMainGroup source)
        {
            ActivityInfo info = source.GetPrivateField("_activityInfo") as ActivityInfo;
            ActivityDoctorLabData data = source.GetPrivateField("_activityData") as ActivityDoctorLabData;
           
            if (info != null && data != null)
            {
                if(_relateInfo != null)
                source.Init(info, data, _relateInfo);
            }
        }

        /// <summary>
        /// Runs the base refresh first and then adds to it. The level-up button is only ever turned
        /// on here, once meal reaches MEAL_NORMAL.
        /// </summary>
        [wxb.ReplaceFunction]
        static void RefreshState(ActivityDoctorLabMainGroup group)
        {
            __Hotfix_RefreshState.Invoke(group);
            var data = group.GetPrivateField("_activityData") as ActivityDoctorLabData;
            if (data.meal >= ActivityDoctorLabData.MEAL_NORMAL)
            {
                _levelUpBtn.SetActive(true);
            }

            Transform levelBg = group.transform.Find("LevelBg/Label");
            if (levelBg != null)
            {
                UILabel label = levelBg.GetComponent<UILabel>();
                if (label != null)
                {
                    // Shows progress as current over required experience, for example "40/100".
                    label.text = data.curExp.ToString() + "/" + data.def.unitExp;

                }
            }

        }

        /// <summary>
        /// Reacts only to the "pilePrize" and "doctor" award types. It re-initialises the scroll
        /// view with its current data so the claimed states redraw, passing -1 in place of an
        /// awarded count.
        /// </summary>
        private static void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            if (_labGroup != null)
            {
                if(type == "pilePrize" || type == "doctor")
                {
                    var rewardShowSv = _labGroup.GetPrivateField("_rewardShowSv") as ActivityDoctorLabRewardShowSv;
                    if(rewardShowSv != null)
                    {
                        if(rewardShowSv.datasList != null)
                               rewardShowSv.Init(rewardShowSv.datasList, -1);
                    }
                    _labGroup.CallPrivateMethod("RefreshState");
                }
                
            }
        }

        /// <summary>
        /// _realParam is cleared on every join result, so only the most recent join decides whether
        /// the next push opens the reward view. RefreshState runs even when the id belongs to
        /// another activity.
        /// </summary>
        private static void OnActivityJoinResult(uint id, uint step, string type, int? param)
        {
            if (_labGroup != null)
            {
                _realParam = -1;
                ActivityInfo info = _labGroup.GetPrivateField("_activityInfo") as ActivityInfo;
                if (info != null && info.id == id)
                {
                    // For a one-key receive, the ids in rewardIds are recorded as claimed, and the
                    // tab is forcibly re-selected so the rows rebuild with the new records.
                    if (param == HotActivityConstant.DocotorOneKeyReceiveParm)
                    {
                        foreach (var it in rewardIds)
                            info.TryAddGetAwardRecord(it);

                        PropertyManager.ShowItemList("");
                        var index = _tabBar.SelectIndex;
                        _tabBar.SelectIndex = -1;//强制刷新
                        _tabBar.SelectIndex = index;
                        // Turning the red point off and back on runs its disable and enable cycle
                        // again.
                        _redPoint.SetActive(false);
                        _redPoint.SetActive(true);
                    }
                    else if (param == HotActivityConstant.DocotorUpgradeLevelParm)
                        _realParam = HotActivityConstant.DocotorUpgradeLevelParm;

                }
                _labGroup.CallPrivateMethod("RefreshState");
            }
        }
        
        /// <summary>
        /// The float tip lasts 1 second and appears only for errors on the activity this screen
        /// shows.
        /// </summary>
        private static void OnJoinError(uint id)
        {
            if (_labGroup != null)
            {
                ActivityInfo info = _labGroup.GetPrivateField("_activityInfo") as ActivityInfo;
                if (info != null && info.id == id)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("无法重复领取"), 1f);
                }
            }
        }

        /// <summary>
        /// Opens the reward view through the base OnClickReward only when the last join on this
        /// activity was a level upgrade.
        /// </summary>
        private static void OnActivityPush(uint id, bool flag)
        {
            if (_labGroup != null)
            {
                ActivityInfo info = _labGroup.GetPrivateField("_activityInfo") as ActivityInfo;
                if (_realParam == HotActivityConstant.DocotorUpgradeLevelParm && info != null && id == info.id)
                {
                    _labGroup.CallPrivateMethod("OnClickReward", new object[] { null });
                }
            }
        }
        
        /// <summary>
        /// Returns false until a tab has loaded; after that it compares the player's VIP level with
        /// the selected definition's requirement.
        /// </summary>
        public static bool CanBuy()
        {
            return curSymDef != null && UserManager.vipLevel >= curSymDef.VipLvl;
        }
        /// <summary>
        /// Below maxLevel this opens the grade purchase panel; at the cap it shows a tip for 1
        /// second instead.
        /// </summary>
        static void OnClickLevelUp(GameObject go)
        {
            var group = go.GetComponentInParent<ActivityDoctorLabMainGroup>();
            var data = group.GetPrivateField("_activityData") as ActivityDoctorLabData;
            if (data.level < data.def.maxLevel)
            {
                UIManager.ShowModule("ActivityDoctorPurchaseGradePanel");
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("等级已达上限"), 1f);
            }

        }
        /// <summary>
        /// Picks the reward row to preview. It first finds the highest normal level among the rows
        /// the scroll view has created. It then looks for the first data row beyond that level
        /// whose normal or super side is flagged isFocus, and falls back to the highest created
        /// row.
        /// </summary>
        [wxb.ReplaceFunction]
        static void RefreshPreview(ActivityDoctorLabMainGroup group, ActivityDoctorLabRewardShowItem item, ActivityDoctorLabRewardShowItemInfo info)
        {
            uint idx = 0;
            ActivityDoctorLabRewardShowItemInfo maxInfo = null;
            ActivityDoctorLabRewardShowSv sv = group.GetPrivateField("_rewardShowSv") as ActivityDoctorLabRewardShowSv;
            List<List<ActivityDoctorLabRewardShowItem>> itemRows = sv.itemsList;
           
            for (int i = 0; i < itemRows.Count; i++)
            {
                var rowItems = itemRows[i];
                for (int j = 0; j < rowItems.Count; j++)
                {
                    if (rowItems[j].Info != null && idx < rowItems[j].Info.normalDef.level)
                    {
                        idx = rowItems[j].Info.normalDef.level;
                        maxInfo = rowItems[j].Info;
                    }
                }
            }
            var previewItem = group.GetPrivateField("_rewardPreview") as ActivityDoctorLabRewardShowItem;


            var datas = sv.datasList;
            for (int i = 0; i < datas.Count; i++)
            {
                var dataInfo = datas[i];
                // Created rows at levels 1 to 5 and data rows up to 10, with level 8 focused, give
                // a preview of level 8; with nothing focused, level 5 is shown.
                if (dataInfo.normalDef.level > idx)
                {
                    if (dataInfo.normalDef.isFocus || dataInfo.superDef.isFocus)
                    {
                        maxInfo = dataInfo;
                        break;
                    }
                }
            }
            // With no created row that has info and no focused row ahead, the preview is left
            // untouched.
            if(maxInfo != null)
            {
                previewItem.Init(maxInfo);
                previewItem.CallPublicMethod(typeof(ActivityDoctorLabRewardShowItem), "RefreshUI");
                
                return;
            }
            return;
        }
    }
}

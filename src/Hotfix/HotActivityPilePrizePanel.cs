/*
 * Runs the pile-prize activity panel through wxb replacement methods, each taking the panel as its
 * first argument. Awake stores child components in the panel's private fields and sets up the
 * scroll view. Init hooks the pile-prize handler's OnTargetUpdate so that each update reruns
 * RefreshItem on the panel held in the static Source, and OnDisable removes that hook. RefreshItem
 * merges progress entries from the panel's activity and any open linked pile-prize activities,
 * drops child and hidden entries, sorts the rest with InfoSort and hands them to the scroll view.
 * SetStepShow and RefreshItem both write the description label, in that order.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix {
    [ReplaceType(typeof(ActivityPilePrizePanel))]
    [AutoInitAndRelease]
    public class HotActivityPilePrizePanel{
        /// <summary>
        /// Init and OnDisable call through __Hotfix_Init and __Hotfix_OnDisable before doing their
        /// own work.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_SetStepShow;

        [ReplaceFunction]
        static void Awake(ActivityPilePrizePanel source){
            // BaseAwake runs first. The lookups below use fixed child names, so a missing
            // TimeLabel, DesLabel, ScrollView or TitleTexture child throws before the panel is set
            // up.
            source.BaseAwake();
            UILabel _timeLabel = source.transform.Find("TimeLabel").GetComponent<UILabel>();
            ClassPrivateTool.SetPrivateField(source, "_timeLabel", _timeLabel);

            var _prefabMount = source.GetComponent<Mount.PrefabMount>();
            ClassPrivateTool.SetPrivateField(source, "_prefabMount", _prefabMount);

            UILabel _desLabel = source.transform.Find("DesLabel").GetComponent<UILabel>();
            ClassPrivateTool.SetPrivateField(source, "_desLabel", _desLabel);

            ActivityPilePrizeScrollView _scrollView = source.transform.Find("ScrollView").AddComponent<ActivityPilePrizeScrollView>();
            ClassPrivateTool.SetPrivateField(source, "_scrollView", _scrollView);

            _scrollView.immediatelyNum = 4;
            _scrollView.isImmediately = true;
            _scrollView.GetComponent<UIPanel>().addOrder = 3;
            var parent = source.transform.GetComponentInParent<UIPanel>();
            if(parent != null)
            {
                // The scroll view's depth is one above the enclosing UIPanel, so parent depth 10
                // gives 11 and the list draws over its own panel. With no parent panel the scroll
                // view keeps its own depth.
                _scrollView.GetComponent<UIPanel>().depth = parent.depth + 1;
            }
            _scrollView.ConfigScrollView(_prefabMount.GetGameObject("ActivityPilePrizeItem"), ArrangeDirection.VERTICAL);
            // SetUnitPaint later fetches this UIPreviewLoader with GetComponent, so it has to be
            // added here first.
            source.transform.Find("TitleTexture").AddComponent<App.Loader.UIPreviewLoader>();


        }

        [ReplaceFunction]
        static void RefreshItem(ActivityPilePrizePanel panel)
        {            
            // 转换数据
            List<ActivityPilePrizeItemInfo> _listInfo = new List<ActivityPilePrizeItemInfo>();

            List<PilePrizeInfo> infoList = new List<PilePrizeInfo>();
            // Starts with the panel's own activity entries. A null or empty result just leaves
            // infoList empty.
            List<PilePrizeInfo> ownInfoList = ActivityManager.activityPilePrizeHandler.GetListById(panel.activityInfo);
            if(ownInfoList != null && ownInfoList.Count > 0)
            {
                infoList.AddRange(ownInfoList);
            }
            bool isExtend = false;
            string extendIds;
            // extendRelationId in the activity's passHotData holds comma-separated activity ids
            // whose entries are merged into this panel. isExtend also decides at the end whether
            // the description label is reset.
            if(panel.activityInfo != null && panel.activityInfo.definition.passHotData.TryGetValue("extendRelationId",out extendIds) && !string.IsNullOrEmpty(extendIds))
            {
                isExtend = true;
                var exIds = extendIds.ToUintArray(',');
                for(int m = 0; m<exIds.Length;m++)
                {
                    // A linked id is skipped when it has no ActivityInfo, is not in the Activity
                    // open state, or is not of type pilePrize.
                    ActivityInfo exInfo = ActivityManager.GetActivityInfo(exIds[m]);
                    if(exInfo == null)
                        continue;
                    if(ActivityManager.GetActivityOpenState(exInfo) != ActivityOpenState.Activity)
                        continue;
                    if(exInfo.definition.type != "pilePrize")
                        continue;
                    List<PilePrizeInfo> exPilePrizeInfos = ActivityManager.activityPilePrizeHandler.GetListById(exInfo);
                    if(exPilePrizeInfos != null && exPilePrizeInfos.Count > 0)
                    {
                        infoList.AddRange(exPilePrizeInfos);
                    }
                }
            }
            
            if(infoList != null)
            {
                for(int i = 0; i<infoList.Count;i++)
                {
                    ActivityPilePrizeDefinition def = infoList[i].Definition;
                    // Only entries with relatedId 0 become rows. Any isHide key in passHotData
                    // hides the entry, whatever its value.
                    if(def.relatedId == 0)
                    {
                        string isHide;
                        if(def.passHotData != null && def.passHotData.TryGetValue("isHide", out isHide))
                            continue;
                        ActivityPilePrizeItemInfo itemInfo = new ActivityPilePrizeItemInfo();
                        itemInfo.activityInfo = panel.activityInfo;
                        itemInfo.activityDef = def;
                        // Uses this entry's own progress, so repeated subIds across merged
                        // activities stay apart.
                        itemInfo.pInfo = infoList[i];
                        if(itemInfo.pInfo != null)
                        {
                            _listInfo.Add(itemInfo);
                        }
                    }
                }
                // SetStepShow writes the progress suffix to the description. It reads only the
                // panel's own activity, not the merged ones.
                ClassPrivateTool.CallPrivateMethod(panel,typeof(ActivityPilePrizePanel),"SetStepShow");
            }

            ActivityPilePrizeScrollView _scrollView = ClassPrivateTool.GetPrivateField(panel, "_scrollView", typeof(ActivityPilePrizePanel)) as ActivityPilePrizeScrollView;
            // InfoSort puts fully claimed rows last and orders the rest by subId.
            _listInfo.Sort(InfoSort);

            UILabel _mDesLabel = ClassPrivateTool.GetPrivateField(panel, "_desLabel", null) as UILabel;
            _scrollView.Init(_listInfo);
            if (_mDesLabel!=null)
            {
                // For merged activities the plain description overwrites what SetStepShow wrote
                // above, so no round progress is shown.
                if (isExtend)
                {
                    _mDesLabel.text = panel.activityInfo.definition.des;
                }            
            }
        }

        // 已领取完的放最后
        public static int InfoSort(ActivityPilePrizeItemInfo left,ActivityPilePrizeItemInfo right)
        {
            // A claimed row against an unclaimed one returns 1, which moves the claimed row after
            // it. Two unclaimed rows with subId 3 and 5 return -1. Rows with equal claim state and
            // subId return 0, and List.Sort is not stable, so their order can vary.
            bool lPlay = IsGetAward(left);
            bool rPlay = IsGetAward(right);
            if(lPlay && !rPlay)
            {
                return 1;
            }
            else if(!lPlay && rPlay)
            {
                return -1;
            }
            //排序
            if(left.activityDef.subId > right.activityDef.subId)
            {
                return 1;
            }
            else if(left.activityDef.subId < right.activityDef.subId)
            {
                return -1;
            }
            return 0;
        }
        
        /// <summary>
        /// 是否已领取完
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsGetAward(ActivityPilePrizeItemInfo info)
        {
            // 获取可领取次数
            int[] limitValues = info.activityDef.GetLimit();
            // GetLimit gives the limit count at index 0 and a flag at index 1 that sets isNoLimit
            // when it equals 1. The array needs at least two entries.
            int limit = limitValues[0];
            bool isNoLimit = limitValues[1] == 1;
            
            bool _isIng = false;
            int _times = info.pInfo.getTimes;
            // With the flag set, reaching the limit counts as done. Without the flag, or with the
            // flag but the limit not yet reached, the additional step size decides.
            if (isNoLimit && _times >= limit)
            {
                _isIng = true;
            }
            else if (info.activityDef.additional != 0)
            {
                // 获取当前可领取的次数
                long _mCanGetTime = info.pInfo.CurrentStep / info.activityDef.additional + 1;
                // One claim is allowed per full additional of CurrentStep, plus one, using integer
                // division. CurrentStep 250 with additional 100 gives 3, so getTimes 3 counts as
                // done and 2 does not. With additional 0 and the limit not reached, the result
                // stays false.
                if (_times >= _mCanGetTime)
                {                        
                    _isIng = true;
                }
                else
                {
                    _isIng = false;
                }
            }
            return _isIng;
        }

        [ReplaceFunction]
        static void SetUnitPaint(ActivityPilePrizePanel source)
        {
            ActivityInfo info = ClassPrivateTool.GetPrivateField(source, "_activityInfo", null) as ActivityInfo;
            App.Loader.UIPreviewLoader _titlePreview = ((UnityEngine.Component)source.transform.Find("TitleTexture")).GetComponent<App.Loader.UIPreviewLoader>();
            // Reads the _activityInfo field. A titleImgId of 0 leaves the title texture unloaded.
            if (info.definition.titleImgId != 0)
            {
                _titlePreview.Init("Preview/Activity", info.definition.titleImgId);
            }
        }

        [ReplaceFunction]
        public static void Init(ActivityPilePrizePanel source,ActivityInfo info)
        {
            __Hotfix_Init.Invoke(source,info);
            Source = source;
            // Removing before adding keeps a single subscription even when Init runs again. Source
            // is overwritten each time, so only the last initialized panel gets refreshed.
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
        }
        [ReplaceFunction]
        public static void OnDisable(ActivityPilePrizePanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            // After this, target updates no longer reach RefreshItem, though Source still holds
            // the panel.
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
        }

        [ReplaceFunction]
        static void SetStepShow(ActivityPilePrizePanel source)
        {
            var activityInfo  = ClassPrivateTool.GetPrivateField(source,"_activityInfo",null) as ActivityInfo;
            var repoActivity = activityInfo;
            UILabel _mDesLabel = ClassPrivateTool.GetPrivateField(source, "_desLabel", null) as UILabel;
            if(activityInfo != null && repoActivity.definition != null)
            {
                if(activityInfo.definition.childList != null && activityInfo.definition.childList.Count > 0)
                {
                    ActivityPilePrizeDefinition def = repoActivity.definition.childList[0] as ActivityPilePrizeDefinition;
                    // Progress text applies only when the first child definition is a round type
                    // with a positive additional.
                    if(def != null && def.isRound && def.additional > 0)
                    {
                        // miniTime becomes the lowest getTimes among this activity's entries. With
                        // no entries it stays int.MaxValue and nothing is written.
                        int miniTime = int.MaxValue;
                        List<PilePrizeInfo> _pInfoList = ActivityManager.activityPilePrizeHandler.GetListById(repoActivity);
                        for(int i = 0;_pInfoList != null && i<_pInfoList.Count;i++)
                        {
                            if(_pInfoList[i].getTimes < miniTime)
                            {
                                miniTime = _pInfoList[i].getTimes;
                            }
                        }

                        int[] limitValues = def.GetLimit();                        
                        if(miniTime < int.MaxValue && limitValues.Length >= 2 && limitValues[1]==1 && _mDesLabel != null)
                        {
                            // The count is capped at the limit, so getTimes 12 with limit 10 shows
                            // (10/10).
                            if(miniTime > limitValues[0])
                            {
                                miniTime = limitValues[0];
                            }

                            // A limit of 9999 uses the LangDefined text with the count alone. Any
                            // other limit shows count/limit.
                            if(limitValues[0] == 9999)
                            {
                                _mDesLabel.text = repoActivity.definition.des +string.Format(LangDefined.GetText("(已完成{0}轮)"),miniTime);
                            }else 
                                _mDesLabel.text = repoActivity.definition.des + string.Format("({0}/{1})", miniTime, limitValues[0]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignores the updated info and rebuilds the whole list of Source through its private
        /// RefreshItem.
        /// </summary>
        static void OnTargetUpdate(PilePrizeInfo info){
            if (Source != null) {
                ClassPrivateTool.CallPrivateMethod(Source, "RefreshItem");
            }
        }

        

        /// <summary>
        /// Plays the idle animation, looping on track 0, on the first SkeletonAnimation under the
        /// loaded object, if there is one and it has a state.
        /// </summary>
        static void OnModelLoadComplete(UnityEngine.GameObject go)
        {
            Spine.Unity.SkeletonAnimation skeleton = go.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            if (skeleton!=null && skeleton.state != null)
            {
                skeleton.state.SetAnimation(0, "idle", true);
            }
        }

        /// <summary>
        /// The panel that OnTargetUpdate refreshes. It is shared by all panels and set by the most
        /// recent Init.
        /// </summary>
        static ActivityPilePrizePanel Source;
    }
}

/*
 * Replaces methods of ActivityCarnivalPanel and works on the panel's private fields and methods by
 * name through GetPrivateField, SetPrivateField and CallPrivateMethod. Init keeps only the child
 * definitions for the current sequence and puts unclaimed rewards first. It then fills a pooled
 * item list and the labels, and runs Refresh and OnTime. Awake stores the panel in a static field.
 * Between OnEnable and OnDisable, HotActivityCarnivalHandler.act reruns Init on that panel.
 * OnClickBuyCard sends the join request, either directly for the Single subtype or after a confirm
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Dalnoro;
using Dalnoro.Defined;
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;
using System.Linq;
using System.Reflection;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Module.ActivityCarnivalPanel))]
    class HotActivityCarnivalPanel
    {
        /// <summary>
        /// Hook fields that the matching replacements below invoke with their own arguments; Init,
        /// OnTime, OnClickBuyCard and ActivityListInfoToReset invoke none.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_ActivityListInfoToReset;
        /// <summary>
        /// Last panel passed to Awake, shared by every instance, so RefreshUI re-inits only that
        /// one.
        /// </summary>
        static Module.ActivityCarnivalPanel _source;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnPushActivity;
        static wxb.Hotfix __Hotfix_Refresh;

        /// <summary>
        /// Empty replacement: calling ActivityListInfoToReset on the panel does nothing, yet
        /// OnDisable still unsubscribes it.
        /// </summary>
        [ReplaceFunction]
        static void ActivityListInfoToReset(Module.ActivityCarnivalPanel source)
        {
        }

        [ReplaceFunction]
        static void Awake(Module.ActivityCarnivalPanel source)
        {
            _source = source;
            source.BaseAwake();
            __Hotfix_Awake.Invoke(source);
        }
        [ReplaceFunction]
        static void Init(Module.ActivityCarnivalPanel source, App.Activity.ActivityInfo info)
        {
            source.BaseInit(info);
            // Init also runs from RefreshUI, so each rebuild clears the pending-purchase flag that
            // OnClickBuyCard sets.
            source.SetPrivateField("_isWaitBuy", false);

            List<BaseChildActivityDefinition> listDef = info.definition.childList;
            // Children pass only when IsEqualSequce accepts the activity's sequence against their
            // passHotData, where the carnival ParseExtend always stores a sequence key.
            string sequce = App.Util.ActivityRewardShowUtil.GetSequence(info).ToString();
            listDef = listDef.FindAll(x => App.Util.ActivityRewardShowUtil.IsEqualSequce(sequce, x.passHotData));
            // List.Sort is not stable, so children that CustComparison ranks equal may change
            // order.
            listDef.Sort(CustComparison);
            List<Module.ActivityCarnivalItem> _itemList = source.GetPrivateField("_itemList") as List<Module.ActivityCarnivalItem>;
            UIGrid _grid = source.GetPrivateField("_grid") as UIGrid;
            GameObject _itemPrefab = source.GetPrivateField("_itemPrefab") as GameObject;
            UIScrollView _scrollView = source.GetPrivateField("_scrollView") as UIScrollView;
            UILabel _costLabel = source.GetPrivateField("_costLabel") as UILabel;
            UILabel _cardDesLabel = source.GetPrivateField("_cardDesLabel") as UILabel;
            UILabel _desLabel = source.GetPrivateField("_desLabel") as UILabel;
            // Pooled items are reused by index and the rest are created from the prefab under the
            // grid and kept in _itemList. For example, 5 children with 3 pooled items reuse 3 and
            // create 2.
            for (int i = 0; i < listDef.Count; ++i)
            {
                Module.ActivityCarnivalItem item = null;
                if (i < _itemList.Count)
                {
                    item = _itemList[i];
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item = NGUITools.AddChild(_grid.gameObject, _itemPrefab).GetComponent<Module.ActivityCarnivalItem>();
                    _itemList.Add(item);
                }

                ActivityCarnivalDefinition def = listDef[i] as ActivityCarnivalDefinition;
                item.Init(def);
            }

            // Surplus items are hidden but stay pooled. For example, 2 children with 5 items hide
            // indexes 2 to 4.
            for (int i = listDef.Count; i < _itemList.Count; ++i)
            {
                _itemList[i].gameObject.SetActive(false);
            }

            _grid.repositionNow = true;
            _scrollView.ResetPosition();

            // Cost and card text come from the first sorted child's award, with the price shown by
            // GetPayConvertShow for the ChannelManager country code.
            ActivityCarnivalDefinition firstDef = listDef[0] as ActivityCarnivalDefinition;
            var awardDef = AwardDefined.GetInstance().GetAwardDefinition(firstDef.awardId);
            _costLabel.text = PayDefined.GetInstance().GetPayConvertShow(Channel.ChannelManager.GetCountryCode(), PayDefined.GetInstance().GetPayDefinitionByAwardId(awardDef.id));
            _cardDesLabel.text = awardDef.des;
            _desLabel.text = source.activityInfo.definition.des;
            source.CallPrivateMethod("Refresh");
            source.CallPrivateMethod("OnTime");
        }

        /// <summary>
        /// Handler for act while enabled; it does nothing before any Awake or while activityInfo is
        /// unset.
        /// </summary>
        static void RefreshUI()
        {
            if (_source != null && _source.activityInfo != null)
                _source.Init(_source.activityInfo);
        }

        [ReplaceFunction]
        static void OnEnable(Module.ActivityCarnivalPanel panel)
        {
            HotActivityCarnivalHandler.act += RefreshUI;
            __Hotfix_OnEnable.Invoke(panel);
        }

        [ReplaceFunction]
        static void OnDisable(Module.ActivityCarnivalPanel source)
        {
            // A delegate built for the same method and target compares equal to the subscribed
            // one, so -= removes it.
            App.Activity.ActivityManager.OnGetActivityListInfo -= ClassPrivateTool.GetDelegate(typeof(System.Action), "ActivityListInfoToReset", source.GetType(), source) as System.Action;
            UITexture _bgTexture = source.GetPrivateField("_bgTexture") as UITexture;
            Coroutine _loadCoroutine = source.GetPrivateField("_loadCoroutine") as Coroutine;
            UITexture _titleTexture = source.GetPrivateField("_titleTexture") as UITexture;
            UITexture _imgTexture = source.GetPrivateField("_imgTexture") as UITexture;
            // These delegates are bound to this panel, so each PreviewCancelLoad call gets a
            // delegate equal to one made earlier for the same callback and panel.
            var onBgImgComplete = ClassPrivateTool.GetDelegate(typeof(System.Action<Texture2D>), "OnBgImgIdComplete", typeof(Module.BaseActivityPanel), source) as System.Action<Texture2D>;
            var onTitleImgComplete = ClassPrivateTool.GetDelegate(typeof(System.Action<Texture2D>), "OnTitleImgIdComplete", typeof(Module.BaseActivityPanel), source) as System.Action<Texture2D>;
            var onImgComplete = ClassPrivateTool.GetDelegate(typeof(System.Action<Texture2D>), "OnImgIdComplete", typeof(Module.BaseActivityPanel), source) as System.Action<Texture2D>;
            // Each cancel runs only when its texture field is set, and the load coroutine is
            // stopped only together with the background texture.
            if (_bgTexture != null)
            {
                if (_loadCoroutine != null)
                    Tick.StopCoroutineInvoke(_loadCoroutine);

                Dalnoro.App.Loader.AssetManager.PreviewCancelLoad(onBgImgComplete);
            }
            if (_titleTexture != null)
            {
                Dalnoro.App.Loader.AssetManager.PreviewCancelLoad(onTitleImgComplete);
            }
            if (_imgTexture != null)
            {
                Dalnoro.App.Loader.AssetManager.PreviewCancelLoad(onImgComplete);
            }
            __Hotfix_OnDisable.Invoke(source);
            HotActivityCarnivalHandler.act -= RefreshUI;
        }

        [ReplaceFunction]
        static void OnPushActivity(Module.ActivityCarnivalPanel source, uint id, bool flag)
        {
            // Pushes for other activity ids are ignored; for this one a message is shown before
            // the hook runs.
            if (id == source.activityInfo.id)
            {
                Dalnoro.App.UI.UIManager.ShowModule(LangDefined.GetText("权限已激活,仅本次月活动有效"));
                __Hotfix_OnPushActivity.Invoke(source, id, flag);
            }
        }

        [ReplaceFunction]
        static void Refresh(Module.ActivityCarnivalPanel source)
        {
            // The hook runs first, so the toggles below follow the active state it leaves on
            // _buyButton.
            __Hotfix_Refresh.Invoke(source);

            GameObject _buyButton = source.GetPrivateField("_buyButton") as GameObject;

            // Each child is optional. HasGetSign and MonthPrivilegeBg show while _buyButton is
            // hidden, and OtherBg shows while it is visible.
            Transform t = source.transform.Find("Icon/HasGetSign");
            if (t != null)
                t.gameObject.SetActive(!_buyButton.activeSelf);
            t = source.transform.Find("OtherBg");
            if (t != null)
                t.gameObject.SetActive(_buyButton.activeSelf);
            t = source.transform.Find("MonthPrivilegeBg");
            if (t != null)
                t.gameObject.SetActive(!_buyButton.activeSelf);
        }

        [ReplaceFunction]
        static void OnTime(Module.ActivityCarnivalPanel source)
        {
            // OnTime may run before activityInfo is set; in that case nothing is shown.
            if (source.activityInfo == null)
                return;

            UILabel _timeLabel = source.GetPrivateField("_timeLabel") as UILabel;
            UILabel endLabel = _timeLabel.transform.Find("EndLabel").GetComponent<UILabel>();

            bool isHideTime;
            // isHideTime picks the mode: false counts down to activityInfo.endTime, and true
            // counts down to the reset time that GetEndTime returns.
            DateTime calcResetTime = HotActivityCarnivalHandler.GetEndTime(source.activityInfo, out isHideTime);

            if (!isHideTime)
            {
                // MaxValue or MinValue means no countdown. Otherwise the remaining days, hours and
                // minutes are shown, and seconds are dropped: 1 day 3:20:40 shows 1, 3 and 20.
                if (source.activityInfo.endTime == DateTime.MaxValue || source.activityInfo.endTime == DateTime.MinValue)
                {
                    _timeLabel.text = LangDefined.GetText("永久");
                }
                else if (source.activityInfo.endTime > App.TimeDate.TimeManager.GetServerLocalDateTime())
                {
                    TimeSpan tt = source.activityInfo.endTime - App.TimeDate.TimeManager.GetServerLocalDateTime();
                    _timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}小时{2}分"), tt.Days, tt.Hours, tt.Minutes);
                }
                else
                {
                    _timeLabel.text = LangDefined.GetText("已结束");
                }
                endLabel.text = LangDefined.GetText("结束倒计时:");
                return;
            }

            TimeSpan ts = calcResetTime - App.TimeDate.TimeManager.GetServerLocalDateTime();
            // Remaining time is truncated to whole seconds, so under one second left already
            // counts as ended.
            if (((int)ts.TotalSeconds) > 0)
            {
                _timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}小时{2}分"), ts.Days, ts.Hours, ts.Minutes);
                endLabel.text = LangDefined.GetText("重置倒计时:");
                return;
            }

            _timeLabel.text = LangDefined.GetText("已结束");
            endLabel.text = LangDefined.GetText("结束倒计时:");
        }

        /// <summary>
        /// Puts a child last only when its reward is claimed and the other's is not. Two missing
        /// infos, two claimed or two unclaimed compare equal.
        /// </summary>
        static int CustComparison(BaseChildActivityDefinition a, BaseChildActivityDefinition b)
        {
            ActivityCarnivalDefinition targetA = a as ActivityCarnivalDefinition;
            ActivityCarnivalDefinition targetB = b as ActivityCarnivalDefinition;
            App.Activity.PilePrizeInfo infoA = GetInfo(targetA);
            App.Activity.PilePrizeInfo infoB = GetInfo(targetB);
            if (infoA == null && infoB == null)
                return 0;

            bool getA = IsGetAward(infoA);
            bool getB = IsGetAward(infoB);
            if (getA && !getB)
                return 1;

            if (getB && !getA)
                return -1;
            return 0;
        }

        /// <summary>
        /// Missing info, or additional 0 without a reached day limit, counts as unclaimed.
        /// </summary>
        static bool IsGetAward(App.Activity.PilePrizeInfo info)
        {
            if (info == null)
                return false;

            int[] limit = info.Definition.GetLimit();
            int limitNum = limit[0];
            // limit[0] is the claim count, and limit[1] == 1 makes it a limit that is reached once
            // getTimes hits that count.
            bool isDayLimit = (limit[1] == 1);
            bool isGetAward = false;
            int GetTime = info.getTimes;
            if (isDayLimit && GetTime >= limitNum)
            {
                isGetAward = true;
            }
            else if (info.Definition.additional != 0)
            {
                // Integer division: step 250 with additional 100 unlocks 250 / 100 + 1 = 3, so 3
                // claims mean done.
                long unLockCount = info.CurrentStep / info.Definition.additional + 1;
                if (GetTime >= unLockCount)
                    isGetAward = true;
                else
                    isGetAward = false;
            }

            return isGetAward;
        }

        /// <summary>
        /// Returns the related activity's first pile-prize entry, in list order, whose subId equals
        /// normalSubId or superSubId, or null when none matches.
        /// </summary>
        private static App.Activity.PilePrizeInfo GetInfo(ActivityCarnivalDefinition def)
        {
            var info = App.Activity.ActivityManager.GetActivityInfo(def.relatedId);
            List<App.Activity.PilePrizeInfo> pilePrizeList = App.Activity.ActivityManager.activityPilePrizeHandler.GetListById(info);

            App.Activity.PilePrizeInfo targetinfo = null;

            for (int i=0;i<pilePrizeList.Count;i++)
            {
                if(pilePrizeList[i].subId == def.normalSubId)
                {
                    targetinfo = pilePrizeList[i];
                    if (targetinfo == null)
                        continue;
                    break;
                }
                else if(pilePrizeList[i].subId == def.superSubId)
                {
                    targetinfo = pilePrizeList[i];
                    if (targetinfo != null)
                        break;
                }
            }
            return targetinfo;
        }

        [ReplaceFunction]
        static void OnClickBuyCard(Module.ActivityCarnivalPanel source, GameObject go)
        {
            App.Activity.ActivityInfo activityInfo = source.activityInfo;
            DateTime _lastClickTime = (DateTime)source.GetPrivateField("_lastClickTime");

            // An open privilege stops here with a float tip and sends nothing.
            if (App.Activity.ActivityManager.activityCarnival.IsOpenPrivilege(activityInfo.id))
            {
                App.UI.UIManager.ShowFloatTips(LangDefined.GetText("特权卡已激活"), 1);
                return;
            }

            // Single buys without confirming. Both paths stamp _lastClickTime, set _isWaitBuy and
            // request joining with the first child's subId and awardId.
            if ("Single" == source.activityInfo.definition.subType)
            {
                _lastClickTime = App.TimeDate.TimeManager.GetServerLocalDateTime();
                source.SetPrivateField("_lastClickTime", _lastClickTime);
                ActivityCarnivalDefinition carnivalDac = activityInfo.definition.childList[0] as ActivityCarnivalDefinition;
                AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(carnivalDac.awardId);
                bool isWaitBuy = true;
                source.SetPrivateField("_isWaitBuy", isWaitBuy);
                App.Activity.ActivityManager.ReqJoinActivity(activityInfo.id, carnivalDac.subId, (int)carnivalDac.awardId);


                return;
            }

            bool flag;
            // A set flag means endTime is a reset time, so the dialog counts days to the reset.
            // Otherwise it counts days to the end, unless the end is MinValue or MaxValue, which
            // gets no day count. Days are whole, so 2 days 23 hours shows 2.
            DateTime endTime = HotActivityCarnivalHandler.GetEndTime(source.activityInfo, out flag);
            string str = null;

            if (flag)
            {
                TimeSpan ts2 = endTime - App.TimeDate.TimeManager.GetServerLocalDateTime();
                str = string.Format(LangDefined.GetText("月度挑战距离重置还剩{0}天，是否确认购买"), ts2.Days);
            }
            else if (endTime != DateTime.MinValue && endTime != DateTime.MaxValue)
            {
                TimeSpan ts3 = endTime - App.TimeDate.TimeManager.GetServerLocalDateTime();
                str = string.Format(LangDefined.GetText("月度挑战距离结束还剩{0}天，是否确认购买"), ts3.Days);
            }
            else
            {
                str = LangDefined.GetText("是否确认购买");
            }


            // The request is sent only from the confirm callback, with time taken at confirm
            // rather than when the dialog opened.
            App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", str, delegate (object q)
            {
                _lastClickTime = App.TimeDate.TimeManager.GetServerLocalDateTime();
                source.SetPrivateField("_lastClickTime", _lastClickTime);
                ActivityCarnivalDefinition carnivalDac = activityInfo.definition.childList[0] as ActivityCarnivalDefinition;
                AwardDefinition awardDef = AwardDefined.GetInstance().GetAwardDefinition(carnivalDac.awardId);
                bool isWaitBuy = true;
                source.SetPrivateField("_isWaitBuy", isWaitBuy);
                App.Activity.ActivityManager.ReqJoinActivity(activityInfo.id, carnivalDac.subId, (int)carnivalDac.awardId);

            });
        }
    }

}

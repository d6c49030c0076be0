/*
 * Replaces several pile-prize item methods to find its UI by path, decide whether a reward is used
 * up, and wire the award and go-to buttons. Awake looks up the labels, scroll view and grid under
 * fixed child paths and writes them back into the item's private fields. IsGetAward computes a
 * claim cap, greys the GoButton and returns whether the item is exhausted; the click handlers call
 * it again through reflection. RefreshUI chooses between the award button and the go-to button,
 * OnEnable and OnDisable add and remove the click handlers, and RefreshStep writes the progress
 * text.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ActivityPilePrizeItem))]
    public class HotActivityPilePrizeItem
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_IsGetAward;
        private static wxb.Hotfix __Hotfix_RefreshUI;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;

        [wxb.ReplaceFunction()]
        public static void Awake(ActivityPilePrizeItem item)
        {
            // The values read here are overwritten below; only the SetPrivateField calls put the
            // new references onto the item.
            var _iconList = item.GetPrivateField("_iconList") as ListCache<CommonIcon>;
            var _desLabel = item.GetPrivateField("_desLabel") as UILabel;
            var _setpLabel = item.GetPrivateField("_setpLabel") as UILabel;
            var _uiSv = item.GetPrivateField("_uiSv") as UIScrollView;
            var _grid = item.GetPrivateField("_grid") as UIGrid;

            _desLabel = item.transform.Find("DesLabel").GetComponent<UILabel>();
            _setpLabel = item.transform.Find("SetpLabel").GetComponent<UILabel>();
            _uiSv = item.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = item.transform.Find("ScrollView/Grid").GetComponent<UIGrid>();

            _iconList = new ListCache<CommonIcon>(_grid.gameObject);

            item.SetPrivateField("_iconList", _iconList);
            item.SetPrivateField("_desLabel", _desLabel);
            item.SetPrivateField("_setpLabel", _setpLabel);
            item.SetPrivateField("_grid", _grid);
            item.SetPrivateField("_uiSv", _uiSv);

            // GetComponentInParent also checks the item itself. The scroll view's own panel gets
            // addOrder 3 and a depth one above the nearest UIPanel, so its clipped icons draw over
            // that panel. If no panel is found, only addOrder is set.
            var panelc = item.transform.GetComponentInParent<UIPanel>();
            _uiSv.GetComponent<UIPanel>().addOrder = 3;
            if (panelc != null)
            {
                _uiSv.GetComponent<UIPanel>().depth = panelc.depth + 1;
            }
        }

        [wxb.ReplaceFunction()]
        static bool IsGetAward(ActivityPilePrizeItem item)
        {
            // attr[0] is used as the claim cap, and attr[1] equal to 1 switches that cap on.
            var attr = item.Info.activityDef.GetLimit();
            var times = attr[0];

            string aid;
            string rnum;
            // When both awardId and roundNum are stored, the cap grows by step times roundNum. For
            // example, a limit of 2 with step 3 and roundNum 1 gives a cap of 5.
            if (item.Info != null && item.Info.activityInfo != null && item.Info.activityDef != null &&
                item.Info.activityDef.passHotData != null && item.Info.activityDef.passHotData.TryGetValue("awardId", out aid) &&
                item.Info.activityDef.passHotData.TryGetValue("roundNum", out rnum))
            {
                times += (int)item.Info.activityInfo.step * rnum.ToInt32();
            }

            var isLimit = attr[1] == 1;
            bool isCanGet = false;
            var getTimes = item.Info.pInfo.getTimes;
            // Returns true (exhausted) once getTimes reaches the cap. If the cap is off or not yet
            // reached and additional is nonzero, the cap is instead CurrentStep / additional + 1
            // using integer division. For example, CurrentStep 7 with additional 3 gives 3, so 3
            // claims exhaust it.
            if (isLimit && getTimes >= times)
            {
                isCanGet = true;
            }
            else if (item.Info.activityDef.additional != 0)
            {
                var max = item.Info.pInfo.CurrentStep / item.Info.activityDef.additional + 1;
                if (getTimes >= max)
                {
                    isCanGet = true;
                }
                else
                {
                    isCanGet = false;
                }
            }

            // GoButton is optional on the prefab. When it exists it is greyed while the item is
            // exhausted, and every caller of IsGetAward triggers this side effect.
            var _goButton = item.transform.Find("GoButton");
            if (_goButton != null)
            {
                _goButton.GetComponent<UISprite>().SetGray(isCanGet);
            }
            return isCanGet;
        }
        
        [wxb.ReplaceFunction()]
        public static void RefreshUI(ActivityPilePrizeItem item)
        {
            // The replaced refresh runs first, and the button visibility below then overrides it.
            __Hotfix_RefreshUI.Invoke(item);

            var _goButton = item.transform.Find("GoButton");
            var _getAwardButton = item.transform.Find("GetAwardBtn");

            // Non-mail rewards use the in-panel award button. Mail rewards hide it and show
            // GoButton only when a tran target is set.
            if (!item.Info.activityDef.isMail)
            {
                var _labelButton = _getAwardButton.Find("Label").GetComponent<UILabel>();
                _getAwardButton.gameObject.SetActive(true);
                if (item.Info.pInfo.CanGetAward)
                {
                    _getAwardButton.gameObject.GetComponent<UISprite>().SetGray(false);
                    _labelButton.text = LangDefined.GetText("领取");
                }
                else
                {
                    // A claimed reward keeps its award button visible but greyed, with the claimed
                    // text.
                    if (item.Info.pInfo.hasGetAward)
                    {
                        _getAwardButton.gameObject.GetComponent<UISprite>().SetGray(true);
                        _labelButton.text = LangDefined.GetText(("已领取"));
                    }
                    else
                    {
                        // The reward can be neither claimed nor has been claimed yet, so the award
                        // button is hidden and GoButton is shown only for a nonzero tran.
                        var isActive = item.Info.activityDef.tran != 0;
                        _goButton.gameObject.SetActive(isActive);
                        _getAwardButton.gameObject.SetActive(false);
                    }
                }               
            }
            else
            {
                var isActive = item.Info.activityDef.tran != 0;
                _goButton.gameObject.SetActive(isActive);
                _getAwardButton.gameObject.SetActive(false);
            }
        }

        [wxb.ReplaceFunction()]
        static void OnEnable(ActivityPilePrizeItem item)
        {
            __Hotfix_OnEnable.Invoke(item);

            var _getAwardButton = item.transform.Find("GetAwardBtn");
            // The handlers are static method groups, so the removal in OnDisable matches these
            // additions and each enable/disable cycle leaves a single subscription.
            if (_getAwardButton != null)
                UIEventListener.Get(_getAwardButton.gameObject).onClick += OnClickAward;

            var _goButton = item.transform.Find("GoButton");
            UIEventListener.Get(_goButton.gameObject).onClick += OnClickGoto;
        }
        
        [wxb.ReplaceFunction()]
        static  void OnDisable(ActivityPilePrizeItem item)
        {
            __Hotfix_OnDisable.Invoke(item);
            var _getAwardButton = item.transform.Find("GetAwardBtn");
            if (_getAwardButton != null)
                UIEventListener.Get(_getAwardButton.gameObject).onClick -= OnClickAward;

            var _goButton = item.transform.Find("GoButton");
            UIEventListener.Get(_goButton.gameObject).onClick -= OnClickGoto;
        }

        [wxb.ReplaceFunction()]
        static void RefreshStep(ActivityPilePrizeItem item, bool isGet)
        {
            var _desLabel = item.GetPrivateField("_desLabel") as UILabel;
            var _setpLabel = item.GetPrivateField("_setpLabel") as UILabel;

            var info = item.Info;
       
            _desLabel.text = info.activityDef.des;

            long curN = 0;
            long preN = 0;
            // The progress text is current/target as filled in by the pile-prize handler and
            // formatted by TextUtil.
            ActivityManager.activityPilePrizeHandler.GetActivityStep(item.Info.pInfo, ref curN, ref preN);

            _setpLabel.text = TextUtil.ShowGetNum(curN) + "/" + TextUtil.ShowGetNum(preN);

            // Non-round items append claimed/cap only when the cap is switched on and above 1. For
            // example, 1 claim of 3 appends a localised "1/3" suffix.
            if (!info.activityDef.isRound)
            {
                var attr = info.activityDef.GetLimit();
                var times = attr[0];
                if (attr[1] == 1)
                {
                    if (times > 1)
                    {
                        _desLabel.text = _desLabel.text + string.Format(LangDefined.GetText("(奖励:{0}/{1})"), info.pInfo.getTimes, times);
                    }
                }
            }
            else
            {
                if (info.activityDef.additional != 0)
                {
                    // A round item that has been claimed shows stepMax/stepMax in place of the
                    // handler's progress.
                    if (isGet)
                    {
                        _setpLabel.text = info.activityDef.stepMax.ToString() + "/" + info.activityDef.stepMax.ToString();
                    }

                    string relation;
                    // The remaining count is shown only when the parent activity's passHotData has
                    // a non-empty extendRelationId. It is clamped at 0, so a cap of 5 with 7
                    // claims shows 0.
                    if (info.activityInfo != null && info.activityInfo.definition.passHotData.TryGetValue("extendRelationId", out relation) && !string.IsNullOrEmpty(relation))
                    {
                        var attr = info.activityDef.GetLimit();
                        var times = attr[0];

                        if (attr[1] == 1)
                        {
                            if (times > 1)
                            {
                                var leftTimes = times - info.pInfo.getTimes;
                                if (leftTimes < 0) leftTimes = 0;

                                _desLabel.text = _desLabel.text + string.Format(LangDefined.GetText("(剩余奖励{0}次)"), leftTimes);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the item from the button's parent and checks, in order, the open state,
        /// exhaustion and task completion. An award request is sent only when all three pass, and
        /// each failing check shows its own floating tip.
        /// </summary>
        static void OnClickAward(GameObject go)
        {
            ActivityPilePrizeItem item = go.transform.parent.GetComponent<ActivityPilePrizeItem>();
            if (item != null)
            {
                var isGet = (bool)item.CallPrivateMethod("IsGetAward", new object[] { });
                if (ActivityManager.GetActivityOpenState(item.Info.activityInfo) != ActivityOpenState.Activity)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动不在开启时间"));
                    return;
                }

                if (isGet)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"));
                    return;
                }

                if (!item.Info.pInfo.CanGetAward)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("任务尚未完成"));
                    return;
                }

                ActivityManager.ReqGetActivityAward(item.Info.activityInfo.id, item.Info.pInfo.subId);
            }
        }

        static void OnClickGoto(GameObject go)
        {
            ActivityPilePrizeItem item = go.transform.parent.GetComponent<ActivityPilePrizeItem>();
            // Going to the target does nothing for an exhausted item or when tran is 0; otherwise
            // PanelGoToUtil handles the jump.
            var isGet = (bool)item.CallPrivateMethod("IsGetAward", new object[] { });
            if (isGet)
            {
                return;
            }

            var id = item.Info.activityDef.tran;
            if (id != 0)
            {
                PanelGoToUtil.GoTo(id);
            }
        }
    }
}

/*
 * Renders one row of a fund-level reward list inside a hotfix loop scroll view. Init pulls the
 * row's definition and activity info out of the loop info's extended dictionary. RefreshUI then
 * computes the claimed flag once and passes it to both the progress display and the reward icons.
 * While enabled, the row listens for server pushes about activities and calls RefreshUI again when
 * the pushed id matches its own. It also hooks the claim button to OnClickAward, which checks the
 * open state, the claimed state and the progress before it sends the award request. OnEnable and
 * OnDisable add and remove the same handlers, so a pooled row keeps none after it is hidden.
 */
using Dalnoro.Enums;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityPlayerReturnFundLevelItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Per-row data set by Init. Every refresh and every click reads def and info, so Init must
        /// run before RefreshUI or any button press.
        /// </summary>
        private ActivityFundLevelDefinition def;
        public ActivityInfo info;

        private UILabel _setpLabel;
        private UILabel _desLabel;
        private UIGrid _grid;
        private UIScrollView _uiSv;
        /// <summary>
        /// Icons are appended on demand in RefreshList and reused by index across refreshes.
        /// OnDisable passes them to the cache's own OnDisable.
        /// </summary>
        private ListCache<CommonIcon> _iconList;
        private UIProgressBar bar;
        public override void Awake()
        {
            var t = gameObject.transform;
            _iconList = new ListCache<CommonIcon>(null);
            _desLabel = t.Find("DesLabel").GetComponent<UILabel>();
            _setpLabel = t.Find("SetpLabel").GetComponent<UILabel>();
            _uiSv = t.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = t.Find("ScrollView/Grid").GetComponent<UIGrid>();
            bar = t.Find("Bar").GetComponent<UIProgressBar>();
            UIUtil.UpdatePanelOrder(_uiSv.GetComponent<UIPanel>(), 4);
        }

        public override void Init(object obj)
        {
            // Both entries are read by key with no check, so the loop info must carry "def" and
            // "info". A missing key throws, and a value of the wrong type leaves the field null.
            def = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["def"] as ActivityFundLevelDefinition;
            info = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["info"] as ActivityInfo;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            if (_iconList != null)
                _iconList.OnDisable();
            var trans = gameObject.transform.Find("GetAwardBtn");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick -= OnClickAward;
            }
        }

        public override void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so the row reacts to pushes only while it
            // is shown.
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            var trans = gameObject.transform.Find("GetAwardBtn");
            if (trans != null)
            {
                UIEventListener.Get(trans.gameObject).onClick += OnClickAward;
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
            // The claimed state is computed once and shared, so the progress bar and the icon
            // greying agree within one refresh.
            var state = IsGetAward();
            RefreshStep(state);
            RefreshList(state);
            gameObject.transform.Find("GoButton")?.gameObject.SetActive(false);

            var getAwardBtnTrans = gameObject.transform.Find("GetAwardBtn");
            string mailItemId = string.Empty;
            // The definition's mailId decides the button mode. Because mId1 is unsigned, the <= 0
            // test matches only zero, which shows the claim button. Any positive id hides the
            // button.
            def.passHotData.TryGetValue("mailId", out mailItemId);
            uint mId1 = StringExtend.ToUInt32(mailItemId);
            var isget1 = HotActivityFundLevelHandler.IsSubFinishNew(ActivityManager.activityFundLevelHandler, def.id, def.subId) || ActivityManager.IsGetAwardOver(def);
            if (mId1 <= 0)
            {
                UILabel des = getAwardBtnTrans.Find("DesLabel").GetComponent<UILabel>();
                getAwardBtnTrans.gameObject.SetActive(true);
                getAwardBtnTrans.gameObject.GetComponent<UISprite>().SetGray(false);
                des.text = LangDefined.GetText("领取");
                // When claimed, the button is greyed and given the claimed text. Otherwise it
                // stays coloured with the claim text set just above.
                if (isget1)
                {
                    getAwardBtnTrans.gameObject.GetComponent<UISprite>().SetGray(true);
                    des.text = LangDefined.GetText("已领取");
                    return;
                }
                else
                    getAwardBtnTrans.gameObject.GetComponent<UISprite>().SetGray(false);
                return;
            }
            getAwardBtnTrans.gameObject.SetActive(false);
        }

        public override void Start()
        {
        }

        void RefreshStep(bool isGet)
        {
            _desLabel.text = def.des;
            long step = 0;
            long maxStep = 0;

            // The label reads step/target. For example, step 3 against a target of 5 shows 3/5 and
            // sets the bar to 0.6.
            maxStep = HotActivityFundLevelDefinition.param(def);
            step = info.step;
            _setpLabel.text = TextUtil.ShowGetNum(step) + "/" + TextUtil.ShowGetNum(maxStep);
            bar.value = ((float)step) / ((float)maxStep);
        }

        bool IsGetAward()
        {
            // Counts as claimed if the handler reports the sub-entry finished, or the manager
            // reports the award over for this info and definition.
            return HotActivityFundLevelHandler.IsSubFinishNew(ActivityManager.activityFundLevelHandler, def.id, def.subId) || ActivityManager.IsGetAwardOver(info, def);
        }
        void RefreshList(bool isGet)
        {
            // Every grid child is hidden first, so icons left over from a longer earlier list stay
            // hidden. Only the icons reused below are shown again.
            NGUITools.SetActiveChildren(_grid.gameObject, false);
            var id = HotActivityFundLevelDefinition.itemId(def);
            var count = HotActivityFundLevelDefinition.itemCount(def);
            if (id == null) return;
            if (id.Length == 0)
            {
                return;
            }
            // j advances on every pass, so it always equals i. A new icon is created only when the
            // cache holds fewer than i+1 entries.
            var j = 0;
            for (var i = 0; i < id.Length; i++)
            {
                var itemId = id[i];
                // count is indexed in step with id, so the two arrays are read as parallel lists
                // of item and amount.
                var itemCount = count[i];
                CommonIcon icon;
                if (j >= _iconList.Count)
                {
                    CommonIcon e = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(e);
                }
                icon = _iconList[j];
                // Called on every refresh of a reused icon, so it is added only when missing.
                if (icon.GetComponent<TwoDragScrollView>() == null)
                    icon.AddComponent<TwoDragScrollView>();
                icon.isTrigger = true;
                icon.isSelect = isGet;
                // A claimed row greys and marks every one of its icons.
                icon.SetGray(isGet);
                icon.gameObject.SetActive(true);
                UIUtil.UpdateIconShow(icon, itemId, (byte)5, (long)itemCount, false, icon.gameObject, TipsTriggerType.TOUCH, 2);
                icon.SetGetNum((long)itemCount);
                j++;
            }
            // The grid lays out the icons shown again before the scroll view resets to its start.
            _grid.Reposition();
            _uiSv.ResetPosition();
        }
        void OnServicePushActivityChange(uint id, bool arg2)
        {
            // Pushes for other activity ids are ignored.
            if (id == def.id)
            {
                RefreshUI();
            }
        }
        void OnClickAward(GameObject go)
        {
            var state = IsGetAward();
            // The checks run in order: activity not open, then already claimed, then step below
            // the target. Each failure shows a tip and stops, and the request goes out with the
            // row's id and subId only when all three pass.
            if (ActivityManager.GetActivityOpenState(info) != ActivityOpenState.OPENING)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动不在开启时间"));
                return;
            }
            if (state)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"));
                return;
            }
            if (info.step < HotActivityFundLevelDefinition.param(def))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("任务尚未完成"));
                return;
            }
            ActivityManager.ReqGetActivityAward(def.id, def.subId);
        }
    }
}

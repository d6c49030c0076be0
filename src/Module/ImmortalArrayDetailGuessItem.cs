/*
 * A betting widget for one camp. The player picks an amount on a tab bar, confirms, and a support
 * request goes out through ImmortalArrayManager. The owning panel calls Refresh with the camp and
 * its camp tab bar; that call must come first, because SetSupportState walks campTabbar. While
 * enabled, manager events for the support result and the self-support info re-run the display.
 * HasSupport and HasEnd are static and read the shared manager data, so other panels call them
 * too.
 */
using System;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.UI;
using Dalnoro.Util;
using Dalnoro.Defined;

using Extension = hot.Extension;
using Object = System.Object;
using Dalnoro.App;
using Dalnoro.App.Property;
using Qingame;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ImmortalArrayDetailGuessItem : IGameHotFixItemInterface
    {
        private UILabel supportLabel;
        private TabBar supportTabBar;
        private GameObject supportBtn;
        private GameObject supportedGo;
        private GameObject supportRoot;

        public int campShow = 0;
        private TabBar campTabbar;

        public override void Awake()
        {
            supportLabel = transform.Find("Support/SupportNum").GetComponent<UILabel>();
            supportTabBar = transform.Find("SupportRoot/TabBar").AddComponent<TabBar>();
            supportTabBar.Initialize(0);
            // Starting at -1 means no amount is chosen until the player taps one;
            // OnClickSupportBtn rejects a negative index.
            supportTabBar.SelectIndex = -1;
            supportTabBar.forcedSelect = false;
            supportBtn = transform.Find("SupportRoot/SupportBtn").gameObject;
            supportedGo = transform.Find("Supported").gameObject;
            supportRoot = transform.Find("SupportRoot").gameObject;
        }

        /// <summary>
        /// Order matters: amount labels first, then the state, which may select the logged amount's
        /// tab, then the camp's total.
        /// </summary>
        public void Refresh(int campShow, TabBar campTabbar)
        {
            this.campShow = campShow;
            this.campTabbar = campTabbar;
            SetSupportNum();
            SetSupportState();
            RefreshSupportNum();
        }

        public override void OnDestory()
        {
            
        }

        /// <summary>
        /// Mirrors OnEnable, so the button and manager events stop calling into this item while it
        /// is inactive.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(supportBtn).onClick -= OnClickSupportBtn;
            ImmortalArrayManager.OnReqSupport -= OnSupportSuccess;
            ImmortalArrayManager.OnReqSupportInfo -= OnReqSelfSupportInfo;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(supportBtn).onClick += OnClickSupportBtn;
            ImmortalArrayManager.OnReqSupport += OnSupportSuccess;
            ImmortalArrayManager.OnReqSupportInfo += OnReqSelfSupportInfo;
        }

        public override void Start()
        {
           
        }

        /// <summary>
        /// The checks run in order: betting ended, already supported, no tab chosen, amount zero,
        /// not enough of item 2. Only then does a confirm dialog open, and its callback sends the
        /// request. For example, choosing 100 while holding 80 shows the shortage alert and sends
        /// nothing.
        /// </summary>
        private void OnClickSupportBtn(GameObject go)
        {
            if (HasEnd())
            {
                UIManager.ShowFloatTips("竞猜已截止!");
                return;
            }
            if (HasSupport())
            {
                UIManager.ShowFloatTips("比赛已经支持过!");
                return;
            }
            if (supportTabBar.SelectIndex < 0)
            {
                UIManager.ShowFloatTips("请选择支持数量!");
                return;
            }

            var supportNum = ImmortalArrayUtil.GetSupportNumByIndex(supportTabBar.SelectIndex);
            if (supportNum == 0)
            {
                UIManager.ShowAlert("DefaultAlertPanel", LangDefined.GetText("请选择支持数量!"),null, null);
                return;
            }

            // Item 2 is the bet currency; SetSupportNum shows the same id as the icon on each
            // amount tab.
            var count = ItemManager.GetItemCount(2u);
            if (count < supportNum)
            {
                var alert = new AlertInfo();
                alert.message = LangDefined.GetText("勾玉不足!");
                UIManager.ShowAlert("DefaultAlertPanel", alert);
                return;
            }

            var str = string.Format(LangDefined.GetText("是否花费{0}勾玉支持{1}"), supportNum, ImmortalArrayManager.GetCampName(campShow));
            UIManager.ShowAlert("DefaultConfirmAlertPanel",str,o=> {
                ImmortalArrayManager.ReqSupport(campShow, supportNum);
            }, null);
        }

        /// <summary>
        /// The arguments are ignored; the count and state are reread from the manager data.
        /// </summary>
        private void OnSupportSuccess(int fightGroup,int supportNum)
        {
            RefreshSupportNum();
            SetSupportState();
        }

        private void OnReqSelfSupportInfo()
        {
            SetSupportState();
        }

        /// <summary>
        /// Camp 1 reads number1 and any other camp value reads number2. With no support info yet,
        /// the label shows 0.
        /// </summary>
        private void RefreshSupportNum()
        {
            if (ImmortalArrayManager.data.supportInfo != null)
            {
                if (campShow == 1)
                {
                    supportLabel.text = ImmortalArrayManager.data.supportInfo.number1.ToString();
                }
                else
                {
                    supportLabel.text = ImmortalArrayManager.data.supportInfo.number2.ToString();
                }
            }
            else
            {
                supportLabel.text = "0";
            }
        }

        /// <summary>
        /// Any entry in the log counts as having supported; a null log means not yet.
        /// </summary>
        public static bool HasSupport()
        {
            if(ImmortalArrayManager.data.supportLogs == null)
            {
                return false;
            }
            return ImmortalArrayManager.data.supportLogs.Count>0;
        }

        /// <summary>
        /// The deadline is FightStartTime plus immortalArray_betDuration days. With a duration of 1
        /// and a fight at 20:00, betting closes at 20:00 the next day. The cast to long truncates,
        /// so a gap of -0.5 seconds becomes 0 and still counts as open.
        /// </summary>
        public static bool HasEnd()
        {
            var endTime = ImmortalArrayManager.GetTimeDef().FightStartTime.AddDays(HotProjectDefined.immortalArray_betDuration);
            var now = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
            var endspan = (long)(endTime - now).TotalSeconds;
            if (endspan < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// When the player has supported, the logged gear's tab is selected and the marker is moved
        /// onto the button's position. Supporting or the deadline passing hides and greys the
        /// button and disables the colliders on both tab bars, so neither the camp nor the amount
        /// can change.
        /// </summary>
        private void SetSupportState()
        {
            var isSupport = HasSupport();
            var hasEnd = HasEnd();
            supportedGo.SetActive(isSupport);
            if (isSupport)
            {
                supportTabBar.SelectIndex = ImmortalArrayUtil.GetSupportIndexByNum(ImmortalArrayManager.data.supportLogs[0].supportGear);
                supportedGo.gameObject.transform.position = supportBtn.gameObject.transform.position;
            }
            supportBtn.gameObject.SetActive(!isSupport && !hasEnd);
            supportBtn.GetComponent<UIWidget>().SetGray(isSupport||hasEnd);
            foreach (var i in campTabbar.items)
            {
                var x = i.target.gameObject.GetComponent<BoxCollider>();
                x.enabled = !isSupport && !hasEnd;
            }
            
            foreach (var i in supportTabBar.items)
            {
                var x = i.target.gameObject.GetComponent<BoxCollider>();
                x.enabled = !isSupport && !hasEnd;
            }
        }

        private void SetSupportNum()
        {
            // Only min(config length, tab count) tabs get an amount. With 3 configured amounts and
            // 4 tabs, the fourth tab is hidden; extra configured amounts beyond the tab count are
            // ignored.
            var len = Math.Min(HotProjectDefined.immortalArray_coinsBet.Length, supportTabBar.items.Count);
            for (int i = 0; i < len; i++)
            {
                supportTabBar.items[i].target.transform.Find("Label").GetComponent<UILabel>().text = HotProjectDefined.immortalArray_coinsBet[i].ToString();
                var icon=supportTabBar.items[i].target.transform.Find("icon");
                if (icon != null)
                {
                    Extension.GetOrAddHComponent<ItemIconLoad>(icon).Init(2u);
                }
            }

            for (var i = len; i < supportTabBar.items.Count; i++)
            {
                supportTabBar.items[i].target.gameObject.SetActive(false);
            }
        }
    }
}

/*
 * Extends the bottom-left tool bar. It attaches hotfix panels, moves the help button, adds an auto
 * resource update button and a redeem-code entry with a red point, and reworks the online-time
 * click. The enabled bar is cached in _source while a time reset listener is registered, and both
 * are cleared again in OnDisable. After a midnight reset that arrives early, this lets a delayed
 * CheckOnline reach the live bar.
 */
using Qingame;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Notify;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Version;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(ToolBottomLeftBar))]
    public class HotToolBottomLeftBar
    {
        /// <summary>
        /// Non-null only between OnEnable and OnDisable. The delayed callbacks check it so they
        /// never act on a disabled bar.
        /// </summary>
        static ToolBottomLeftBar _source;
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;

        [ReplaceFunction]
        static void Awake(ToolBottomLeftBar bar)
        {
            __Hotfix_Awake.Invoke(bar);

            var btns = bar.transform.Find("Buttons");
            if (btns != null)
            {
                HotfixItem h = btns.GetComponent<HotfixItem>();
                if (h == null)
                {
                    h = btns.AddComponent<HotfixItem>();
                }
                h.InitWithHotfixName(typeof(ToolBottomLeftBarButtons).Name);

                //20.12.1
                btns = btns.Find("HelpBtn");
                if (btns != null)
                {
                    //setParent随时造成drawcall上升的隐患
                    btns.parent = btns.parent.parent;
                    btns.transform.localPosition = new Vector3(48.5f, 45, 0);
                }
            }
        }


        /// <summary>
        /// 功能：切换按钮条的显示。
        /// </summary>
        [ReplaceFunction]
        public static void OnClickButtonBtn(ToolBottomLeftBar source, GameObject go)
        {
            ToolBarButtons buttons = (ToolBarButtons)source.GetPrivateField("_buttons");
            buttons.gameObject.SetActive(!buttons.gameObject.activeSelf);
            if (!HotToolBar.IsFight)
            {
                // In fight mode the toggle does not overwrite the remembered open state for the
                // main view.
                HotToolBar.IsBottomLeftOpenInMain = buttons.gameObject.activeSelf;
            }
        }

        [ReplaceFunction]
        public static void OnEnable(ToolBottomLeftBar source)
        {
            __Hotfix_OnEnable.Invoke(source);
            TimeManager.AddTimeResetListener(TimeResetListener);
            _source = source;

            var trans = source.transform.Find("AutoLoadButton");
            if (trans != null)
            {
                // The component is initialised only when it is first added. Later enables reuse
                // the existing panel.
                HotfixItem h = trans.GetComponent<HotfixItem>();
                if (h == null)
                {
                    h = trans.AddComponent<HotfixItem>();
                    h.InitWithHotfixName(typeof(AutoLoadButton).Name);
                }
                AutoLoadButton n = h.panel as AutoLoadButton;
                if (n != null)
                {
                    // The button is shown only once the activity icon resource group is
                    // downloaded. If the panel is not an AutoLoadButton, the whole node is hidden
                    // instead.
                    if (ResvManager.IsGroupDown((byte)ResvGroup.GetActivityIconRes))
                    {
                        //添加自动资源更新按钮
                        n.gameObject.SetActive(true);
                        n.Init();
                    }
                    else
                    {
                        n.gameObject.SetActive(false);
                    }
                }
                else
                {
                    trans.gameObject.SetActive(false);
                }
            }

            trans = source.transform.Find("Buttons/FirmBtn");
            if (trans != null)
            {
                //增加新增加的可兑换码+邀请的界面入口
                HotAddRedPoint(trans.gameObject, (int)RedPoint.NewLead);
                //hotfix最好不要改引用型，换成重写对象
                UIEventListener.Get(trans).onClick += OnCodeClick;
                if (VersionManager.isCloseVip)
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }
        //因为每次需要打开的东西不一样所以需要另加按钮上去
        static void HotAddRedPoint(GameObject go, int type, int x = 20, int y = 20)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = go;
            info.type = type;
            info.offsetX = x;
            info.offsetY = y;
            // The widget key is the type number followed by "ToolBottomLeftBar". Example: type 3
            // gives "3ToolBottomLeftBar", so each red point type on this bar gets its own widget.
            App.UI.UIManager.ShowWidget("NotifyRoundTip", type + "ToolBottomLeftBar", info);
        }


        static void OnCodeClick(GameObject go)
        {
            App.UI.UIManager.ShowModule("InvitationPanel");
        }

        static bool SetCodeActive()
        {
            ActivityRedeemCodeData data = HotfixActivityManager.activityRedeemCodeHandler.GetActivityRedeemCodeData();
            // Returns true only when the redeem data exists and its GetLeftTimes collection has at
            // least one entry.
            if (data != null && data.GetLeftTimes != null && data.GetLeftTimes.Count > 0)
            {
                return true;
            }
            return false;
        }
        //20.12.8：热更也正常可以运行
        [ReplaceFunction]
        public static void OnDisable(ToolBottomLeftBar source)
        {
            // Cleared first, so a timeout that fires during the rest of teardown sees no bar. Any
            // pending CheckOnline timeout is removed as well.
            _source = null;
            __Hotfix_OnDisable.Invoke(source);

            TimeManager.RemoveTimeResetListener(TimeResetListener);
            Tick.RemoveTimeoutInvoke(OnlineTimeoutInvoke);

            var trans = source.transform.Find("Buttons/FirmBtn");
            if (trans != null)
            {
                UIEventListener.Get(trans).onClick -= OnCodeClick;
            }
        }

        static void TimeResetListener(TimeResetType type)
        {
            // Handles a zero-hour reset that arrives while the server's local hour is not yet 0.
            // It schedules CheckOnline for just after the day ends. Example: 2 seconds before
            // serverLocalTodayEnd, the delay is 2 + 1.3 = 3.3 seconds. A reset received during
            // hour 0 schedules nothing here, and errors are swallowed.
            if (type == TimeResetType.Zero && _source != null)
            {
                //BUG：如果服务器在没有刷新的情况下客户端就获得了刷新通知，那么需要特殊处理
                try
                {
                    var now = TimeManager.GetServerLocalDateTime();
                    if (now.Hour != 0)
                    {
                        var delayTimespan = TimeManager.serverLocalTodayEnd - TimeManager.GetServerLocalDateTime();
                        float delay = (float)delayTimespan.TotalSeconds + 1.3f;
                        Debug.LogWarning("TimeResetListener delay:" + delay.ToString());
                        Tick.AddTimeoutInvoke(OnlineTimeoutInvoke, delay);
                    }
                }
                catch
                {
                }
            }
        }
        
        static void OnlineTimeoutInvoke()
        {
            try
            {
                if (_source != null)
                {
                    // CheckOnline is private on the bar, so it is reached by reflection. Any
                    // exception is swallowed.
                    _source.CallPrivateMethod("CheckOnline");
                    Debug.LogWarning("TimeResetListener CheckOnline");
                }
            }
            catch { }
        }

        [ReplaceFunction]
        static void OnloneTimeClick(ToolBottomLeftBar source, GameObject go)
        {
            OnlineTimeBar bar = go.GetComponent<OnlineTimeBar>();
            // The click is handled only when the clicked object has an OnlineTimeBar with both its
            // definition and its activity set. A claimable reward opens the reward panel directly.
            if (bar != null && bar.onlineDef != null && bar.activityInfo != null)
            {
                //2020.12.19  有奖励可以领取了就直接打开的
                if (ActivityManager.GetActivityOpenState(bar.activityInfo) == ActivityOpenState.HaveReward)
                {
                    App.UI.UIManager.ShowModule(HotfixUIModuleName.OnlineRewardCollectionPanel);
                }
                else
                {
                    ActivityInfo info = null;
                    // Otherwise the current online-time activity is fetched again. If none exists,
                    // the bar is hidden with an expired tip. If one exists, the bar is
                    // re-initialised with the new activity and its definition.
                    var onlineDef = ActivityManager.activityOnlineTimeHandler.GetOnlineDef(out info);
                    if (onlineDef == null || info == null)//防报错
                    {
                        App.UI.UIManager.ShowFloatTips(LangDefined.GetText("活动已过期"), 1);
                        bar.gameObject.SetActive(false);
                        return;
                    }
                    else
                    {
                        //2020.7.21  这里加上提示
                        App.UI.UIManager.ShowFloatTips(LangDefined.GetText("上一个活动已过期,开启新活动"), 1);
                        bar.gameObject.SetActive(true);
                        bar.Init(info, onlineDef);
                    }
                }
            }
        }
    }
}

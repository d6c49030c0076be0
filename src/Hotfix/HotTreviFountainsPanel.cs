/*
 * Replaces parts of the wish-pool panel. It works on the panel's private fields by reflection and
 * calls the handlers held in the __Hotfix_ fields around its own steps. Changing tabs first makes
 * sure the chosen pool's table is cached and requests it if not. A draw checks the unlock rule and
 * the cost before calling TreviFountainManager.TakeTurningReq. The award event fills _itemGetList
 * and then either shows the results at once or starts the draw animation, a mask and a timeout.
 * ShowGetItems later clears the lottery state and shows the items. A flowing effect on the refresh
 * button is switched on after a refresh and off on enable and disable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using wxb;
using Dalnoro.App.Loader;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Activity;
using Dalnoro.App.Prefs;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame;
using Dalnoro.App.TreviFountain;

using UnityEngine;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 许愿池
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.TreviFountainsPanel))]
    internal class HotTreviFountainsPanel
    {
        private static wxb.Hotfix __Hotfix_OnSelectChanged;
        private static wxb.Hotfix __Hotfix_OnRefreshUI;
        private static wxb.Hotfix __Hotfix_TryLottery;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        private static void OnSelectChanged(Module.TreviFountainsPanel panel, int obj)
        {
            

            // Tab 0 maps to the SMALL pool and tab 1 to the BIG pool. If that pool's table is not
            // cached yet, it is requested and the switch stops here without calling the stored
            // handler. Any other index goes straight to the stored handler.
            if (obj == 0)
            {
                TreviTableInfo infoList = TreviFountainManager.TryGetTurntableInfoList(TreviFountainType.SMALL);
               
                if (infoList==null|| infoList.gridDefList == null)
                {
                    TreviFountainManager.TableInfoReq(TreviFountainType.SMALL, 0, true);
                    return;
                }
            }
            else if (obj == 1)
            {
                TreviTableInfo infoList = TreviFountainManager.TryGetTurntableInfoList(TreviFountainType.BIG);
                if (infoList == null || infoList.gridDefList == null)
                {
                    TreviFountainManager.TableInfoReq(TreviFountainType.BIG, 0, true);
                    return;
                }
            }

            __Hotfix_OnSelectChanged.Invoke(panel, obj);
        }

        /// <summary>
        /// 收到表更新消息
        /// </summary>
       
        [ReplaceFunction]
        private static void OnRefreshUI(Module.TreviFountainsPanel panel,TreviFountainType type, byte refreshType)
        {
            var _turntableInfo = panel.GetPrivateField("_turntableInfo") as TreviTableInfo;
            var _tabBar = panel.GetPrivateField("_tabBar") as TabBar;

            // The cached table must match the selected tab, where a definition type byte equals
            // SelectIndex + 1. For example, tab 1 needs type byte 2. On a mismatch, or when the
            // table is incomplete, the tab-change handler is run instead of a refresh, and no
            // button effect is shown.
            if ((_turntableInfo == null)||(_turntableInfo.gridDefList == null)|| (_turntableInfo.definition==null)||((byte)_turntableInfo.definition.type!=(_tabBar.SelectIndex+1)))
            {
                __Hotfix_OnSelectChanged.Invoke(panel, _tabBar.SelectIndex);
                return;
            }

            __Hotfix_OnRefreshUI.Invoke(panel, type, refreshType);

            ShowBtnEffect(panel);
        }

        /// <summary>
        /// 抽奖
        /// </summary>
        [ReplaceFunction]
        private static void TryLottery(Module.TreviFountainsPanel panel, uint times)
        {
            var _turntableInfo = panel.GetPrivateField("_turntableInfo") as TreviTableInfo;
            if (_turntableInfo != null)
            {
                // For a times value other than 1 or 10, count stays 0, so the item check below
                // always passes.
                int count = 0;

                if (times == 1)
                {
                    count = _turntableInfo.definition.cost1;
                }

                if (times == 10)
                {
                    // A return value of true means the ten-draw is still locked. A tip has already
                    // been shown, so the draw is skipped.
                    if (HotIsCanChoice10(_turntableInfo))
                        return;
                    else
                        count = _turntableInfo.definition.cost10;
                }

                // The player must hold at least the cost in the cost item. Otherwise a tip naming
                // that item is shown and nothing is sent.
                if (ItemManager.GetItemCount(_turntableInfo.definition.costId) >= count)
                {
                    TreviFountainManager.TakeTurningReq(_turntableInfo.definition.type, times);
                }
                else
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足！"),
                           ItemDefined.GetInstance().GetItemName(_turntableInfo.definition.costId)), 1);
                }
            }
        }

     

        static bool HotIsCanChoice10(TreviTableInfo _turntableInfo)
        {
            var level = VIPDefined.GetInstance().GetFuncOpenVipLevel("trevi10");
            // The ten-draw stays locked only while both the VIP level and the role level are below
            // their thresholds; meeting either one unlocks it. Example: with VIP 3 or level 40
            // required, a player at VIP 1 and level 45 gets false.
            if (level > UserManager.vipLevel && _turntableInfo.definition.treviLevel10 > UserManager.level)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("需要角色等级达到{0}级或者VIP{1}解锁"), _turntableInfo.definition.treviLevel10, level), 1);
                return true;
            }

            return false;

        }

       
        public static void ShowBtnEffect(Module.TreviFountainsPanel panel)
        {
            GameObject btn =(GameObject) panel.GetPrivateField("_refreshGroupBtn");
            // Looks up the effect by a fixed child path under the button's GameObject.
            GameObject effect = btn.transform.Find("Sprite/FlowEffect").gameObject;
            effect.SetActive(true);
            // The coroutine runs on the panel, so the effect is hidden again after one second.
            panel.StartCoroutine(DelayClose(effect));
        }

        public static void EndBtnEffect(Module.TreviFountainsPanel panel)
        {
            GameObject btn = (GameObject)panel.GetPrivateField("_refreshGroupBtn");
            GameObject effect = btn.transform.Find("Sprite/FlowEffect").gameObject;
            effect.SetActive(false);
            panel.StopCoroutine(DelayClose(effect));
        }

        public static IEnumerator DelayClose(GameObject effeect)
        {
            // This waits one second of scaled game time.
            yield return new UnityEngine.WaitForSeconds(1f);
            effeect.SetActive(false);
        }

        [ReplaceFunction]
        private static void OnEnable(Module.TreviFountainsPanel panel)
        {
            __Hotfix_OnEnable.Invoke(panel);
            // The effect is hidden right after the stored handler runs, so it does not stay lit
            // when the panel opens again.
            EndBtnEffect(panel);
        }

        [ReplaceFunction]
        private static void OnDisable(Module.TreviFountainsPanel panel)
        {
            __Hotfix_OnDisable.Invoke(panel);
            EndBtnEffect(panel);
        }

        [ReplaceFunction]
        private static void ShowGetItems(Module.TreviFountainsPanel panel,bool isPlay)
        {
            var _turntableInfo = panel.GetPrivateField("_turntableInfo") as TreviTableInfo;
            var _itemGetList = panel.GetPrivateField("_itemGetList") as List<ItemGetInfo>;
            var _stickItem = panel.GetPrivateField("_stickItem") as TweenPosition;
            var _stickItem5 = panel.GetPrivateField("_stickItem5") as Transform;
            var _stickLabel = panel.GetPrivateField("_stickLabel") as UILabel;
            var _stickLabel5 = panel.GetPrivateField("_stickLabel5") as UILabel;
            var _animator = panel.GetPrivateField("_animator") as Animator;
            var _isOnLottery = panel.GetPrivateField("_isOnLottery");
            var _bambooMask = panel.GetPrivateField("_bambooMask") as GameObject;
            var _lotteryPool = panel.GetPrivateField("_lotteryPool") as List<TreviTurntableLotteryItem>;
            Vector3 _stickItemPos = (Vector3)panel.GetPrivateField("_stickItemPos");
            // Builds a callback bound to this panel's private OnBackFinish, used as the tween's
            // finish handler below.
            var callback = ClassPrivateTool.GetDelegate(typeof(EventDelegate.Callback), "OnBackFinish", panel.GetType(), panel) as EventDelegate.Callback;

            _bambooMask.SetActive(false);
            // Clearing the mask and the _isOnLottery flag ends the lock that OnGetRollingAward set
            // when the animation started.
            panel.SetPrivateField("_isOnLottery", false);
            // The result panel opens only when there is at least one item, with a title and the
            // list built by OnGetRollingAward.
            if (_itemGetList.Count > 0)
            {
                object[] param = null;
                param = new object[2]
                {
                    LangDefined.GetText("恭喜中奖"),
                    _itemGetList
                };

                UIManager.ShowModule("ItemGetPanel", (object)param);

            }
            for (int i = 0, max = _lotteryPool.Count; i < max; i++)
            {
                _lotteryPool[i].DispatchIconChangeGray();
            }


            if (isPlay)
            {
               
                // Puts the stick back: it is shown at the position of _stickItem5 and tweens back
                // to its saved _stickItemPos. The animator is held on frame 0 with speed 0.
                _stickItem.gameObject.SetActive(true);
                _stickItem5.gameObject.SetActive(false);
                _stickItem.transform.position = _stickItem5.position;
                _stickItem.from = _stickItem.transform.localPosition;
                // The callback is removed before it is added as a one-shot, so it is never
                // registered twice and fires once, when the tween finishes.
                EventDelegate.Remove(_stickItem.onFinished, callback);
                _stickItem.to = _stickItemPos;
                _stickItem.ResetToBeginning();
                _stickItem.enabled = false;
                _animator.enabled = true;
                _animator.speed = 0;
                _animator.Play(Module.TreviFountainsPanel.AniName, 0, 0);
                EventDelegate.Add(_stickItem.onFinished, callback, true);
                _stickItem.PlayForward();
             }

       }

        [ReplaceFunction]
        private static void OnGetRollingAward(Module.TreviFountainsPanel panel, TreviFountainType obj, uint times, List<TreviGroupDefinition> getList)
        {
            var _turntableInfo = panel.GetPrivateField("_turntableInfo") as TreviTableInfo;
            var _itemGetList = panel.GetPrivateField("_itemGetList") as List<ItemGetInfo>;
            var _stickItem = panel.GetPrivateField("_stickItem") as TweenPosition;
            var _stickLabel = panel.GetPrivateField("_stickLabel") as UILabel;
            var _stickLabel5 = panel.GetPrivateField("_stickLabel5") as UILabel;
            var _animator = panel.GetPrivateField("_animator") as Animator;
            var _isOnLottery = panel.GetPrivateField("_isOnLottery");
            var _bambooMask = panel.GetPrivateField("_bambooMask") as GameObject;
            var TimeoutInvoke = ClassPrivateTool.GetDelegate(typeof(System.Action), "TimeoutInvoke", panel.GetType(), panel) as System.Action;
            TreviFountainType type = _turntableInfo.definition.type;
            
            _itemGetList.Clear();
            byte maxFlag = 0;
            for (int i = 0, max = getList.Count; i < max; i++)
            {
                TreviGroupDefinition info = getList[i];
                ItemGetInfo getInfo = new ItemGetInfo();
                getInfo.type = info.type;
                getInfo.id = info.itemId;

                // The base amount grows with the role level. Example: number 100, level 30 and
                // levelNum 5 give 100 + 30 * 5 = 250.
                long count = info.number + UserManager.level * info.levelNum;

                // Entries marked by the draw reply are multiplied by the activity factor for this
                // pool and grid, and the cast drops any fraction. Example: 250 with add 1.5 gives
                // 375. Marked entries without a factor keep the base amount.
                if (info.passHotData.ContainsKey("ActivityId"))
                {
                    ActivityTreviFountainUpDefinition upInfo = HotfixActivityManager.activityTreviFountainUpHandler.GetDefinition(type, info.grid);
                    if (upInfo is object)
                    {
                        count = (long)(count * upInfo.add);
                        getInfo.upAdd = upInfo.add;
                    }
                }

               
                getInfo.count = count;
                // The highest flag among all drawn entries names the label shown on the stick.
                if (info.flag > maxFlag)
                {
                    maxFlag = info.flag;
                }
                _itemGetList.Add(getInfo);
            }

            _stickItem.gameObject.SetActive(false);

            // When this preference is set, the animation is skipped and the items are shown right
            // away.
            if (PrefsManager.GetTreviFountainAnim())
            {
                panel.CallPrivateMethod("ShowGetItems", false);

                return;
            }

            _stickLabel.text = TreviGroupFlagType.GetName(maxFlag);
            _stickLabel5.text = _stickLabel.text;

            // Turning the animator off and on again, then playing from time 0, restarts the draw
            // animation from its first frame.
            _animator.enabled = false;
            _animator.enabled = true;
            _animator.speed = 1;
            _animator.Play(Module.TreviFountainsPanel.AniName, 0, 0);

            // The flag and the mask keep the draw in progress until ShowGetItems clears them.
            panel.SetPrivateField("_isOnLottery", true);

            _bambooMask.SetActive(true);
            // Any pending timeout is removed first, so only one is scheduled, firing after
            // AinTime.
            Qingame.Utils.Tick.RemoveTimeoutInvoke(TimeoutInvoke);
            Qingame.Utils.Tick.AddTimeoutInvoke(TimeoutInvoke, Module.TreviFountainsPanel.AinTime);

      }




        [ReplaceFunction]
        private static void Init(Module.TreviFountainsPanel panel,object obj, bool refresh = false)
        {
            __Hotfix_Init.Invoke(panel, obj, refresh);

            // A string argument selects a tab by index after the stored handler runs.
            // Convert.ToInt32 throws FormatException for text that is not a number.
            if (obj is string)
            {
                int tab = Convert.ToInt32(obj);
                TabBar bar = panel.GetPrivateField("_tabBar") as TabBar;
                bar.SelectIndex = tab;
            }
        }
    }
}

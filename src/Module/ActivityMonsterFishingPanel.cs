/*
 * Runs a fishing activity panel with two join buttons, tied to the child definitions whose
 * monsterType is 1 or 2. A join click checks that the player holds every cost item, calls
 * PropertyManager.OpenGet, fetches the monster data, and sends the join request. When the handler
 * raises OnHitSuccess, the panel reads PropertyManager.GetAllList and plays the tween. After 0.9
 * seconds it opens the GetShow popup, passing a kill flag taken from that monster data. Closing
 * the popup hides the tween and opens ItemGetPanel with the gathered items. A once-a-second tick
 * keeps the time label current while the panel is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class ActivityMonsterFishingPanel : IGameHotFixActivityPanelInterface
    {
        private UILabel _timeLabel;
        private GameObject _helpButton;

        private GameObject _joinButton1;
        private ItemIconLoad _icon1;
        private UILabel _costLabel1;

        private GameObject _joinButton2;
        private ItemIconLoad _icon2;
        private UILabel _costLabel2;

        private GameObject _tween;
        private GameObject _tweenMask;
        /// <summary>
        /// Time.time when the last tween began; OnTweenMaskClick uses it to ignore early taps.
        /// </summary>
        private float _tweenTime;

        private ActivityMonsterFishingGetShow _getShow;

        /// <summary>
        /// Set by each join click and read by OnHitSuccess to decide between the kill show and the
        /// reward show.
        /// </summary>
        private ActivityMonsterData _data;
        private ActivityMonsterDefinition _def1;
        private ActivityMonsterDefinition _def2;
        private int _maxTimes;

        /// <summary>
        /// Items gathered when a hit succeeds. They are shown once the popup closes, then cleared
        /// to null.
        /// </summary>
        private List<ItemGetInfo> _getList;
        private Coroutine _coroutine;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            this._timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();
            this._helpButton = this.transform.Find("HelpButton").gameObject;
            this._joinButton1 = this.transform.Find("JoinButton1").gameObject;
            this._icon1 = this._joinButton1.transform.Find("Icon").AddComponent<ItemIconLoad>();
            this._costLabel1 = this._joinButton1.transform.Find("CostLabel").GetComponent<UILabel>();
            this._joinButton2 = this.transform.Find("JoinButton2").gameObject;
            this._icon2 = this._joinButton2.transform.Find("Icon").AddComponent<ItemIconLoad>();
            this._costLabel2 = this._joinButton2.transform.Find("CostLabel").GetComponent<UILabel>();
            // The GetShow child is driven through a HotfixItem created by class name, and its
            // panel is cast back to the popup type.
            HotfixItem hotfixItem = this.transform.Find("GetShow").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(ActivityMonsterFishingGetShow).Name);
            this._getShow = hotfixItem.panel as ActivityMonsterFishingGetShow;
            this._tween = this.transform.Find("Tween").gameObject;
            this._tween.SetActive(false);
            this._tweenMask = this._tween.transform.Find("Mask").gameObject;
            // Resulting sorting orders are main Panel 4, Tween 5, the fishing sub-panel 6 and
            // GetShow 7. The popup draws over the tween, and the tween over the main content.
            this._tween.transform.GetComponent<UIPanel>().UpdatePanelOrder(5);
            this._getShow.transform.GetComponent<UIPanel>().UpdatePanelOrder(7);
            this._tween.transform.Find("Fishing/Panel").GetComponent<UIPanel>().UpdatePanelOrder(6);
            this.transform.Find("Panel").GetComponent<UIPanel>().UpdatePanelOrder(4);
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        /// <summary>
        /// Hides the tween and the popup and drops any gathered list. It then maps children by
        /// monsterType: 1 goes to _def1 and 2 to _def2, other types are skipped, and if several
        /// share a type the last one wins.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            this._tween.SetActive(false);
            this._getShow.gameObject.SetActive(false);
            this._getList = null;
            for (int a = 0; a < this.activityInfo.definition.childList.Count; a++)
            {
                ActivityMonsterDefinition b = this.activityInfo.definition.childList[a] as ActivityMonsterDefinition;
                if (b.monsterType == 1)
                {
                    this._def1 = b;
                    continue;
                }
                else if(b.monsterType == 2)
                {
                    this._def2 = b;
                    continue;
                }
            }
            RefreshUI();
            // Called once directly so the label is filled before the first tick. Removing before
            // adding keeps a single subscription when Init runs again.
            SecondsInvoke();
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            Qingame.Utils.Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void SecondsInvoke()
        {
            string a;
            // The description is returned through the out parameter and copied to the label.
            ActivityManager.GetActivityTimeDes(out a, this.activityInfo, true);
            this._timeLabel.text = a;
        }

        private void RefreshUI()
        {
            if (this._def1 == null)
            {
                return;
            }
            // Only the first award entry is shown, as the button's cost icon and count. An empty
            // list clears both.
            if(this._def1.awardList.Count > 0)
            {
                this._icon1.Init(this._def1.awardList[0].id);
                this._costLabel1.text = this._def1.awardList[0].count.ToString();
            }
            else
            {
                this._icon1.Clear();
                this._costLabel1.text = string.Empty;
            }
            if (this._def2.awardList.Count > 0)
            {
                this._icon2.Init(this._def2.awardList[0].id);
                this._costLabel2.text = this._def2.awardList[0].count.ToString();
            }
            else
            {
                this._icon2.Clear();
                this._costLabel2.text = string.Empty;
            }
        }

        public override void OnDestory()
        {
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        /// <summary>
        /// Undoes every OnEnable subscription. It also stops a pending tween coroutine and drops
        /// the list, so no popup or item panel opens for a hit from before the disable.
        /// </summary>
        public override void OnDisable()
        {
            StopCoroutineInvoke();
            this._getList = null;
            Qingame.Utils.Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(this._helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(this._joinButton1).onClick -= this.OnJoinClick1;
            UIEventListener.Get(this._joinButton2).onClick -= this.OnJoinClick2;
            UIEventListener.Get(this._tweenMask).onClick -= this.OnTweenMaskClick;
            HotfixActivityManager.activityMonsterHandler.OnHitSuccess -= OnHitSuccess;
            this._getShow.OnGetShowClose -= OnGetShowClose;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this._helpButton).onClick += OnHelpClick;
            UIEventListener.Get(this._joinButton1).onClick += this.OnJoinClick1;
            UIEventListener.Get(this._joinButton2).onClick += this.OnJoinClick2;
            UIEventListener.Get(this._tweenMask).onClick += this.OnTweenMaskClick;
            HotfixActivityManager.activityMonsterHandler.OnHitSuccess += OnHitSuccess;
            this._getShow.OnGetShowClose += OnGetShowClose;
        }

        private void OnTweenMaskClick(GameObject go)
        {
            // Taps in the first 3 seconds are ignored. With a tween started at 10.0, a tap at 12.5
            // does nothing and a tap at 13.1 hides it.
            if (Time.time - this._tweenTime > 3f)
            {
                this._tween.SetActive(false);
            }
        }

        /// <summary>
        /// Runs whenever the popup closes, including an immediate close when its definition is
        /// empty. The item panel opens only for a non-empty list.
        /// </summary>
        private void OnGetShowClose()
        {
            this._tween.SetActive(false);
            if(this._getList != null && this._getList.Count > 0)
            {
                // The arguments are an empty title, the gathered list and the byte 1.
                UIManager.ShowModule("ItemGetPanel", new object[] { "", this._getList, (byte)1 });
            }
            this._getList = null;
        }

        /// <summary>
        /// type is matched against monsterType 1 or 2, and arg1 and arg3 are not read here. For any
        /// other type the list is still gathered, but no tween plays.
        /// </summary>
        private void OnHitSuccess(uint arg1, int type, int arg3)
        {
            this._getList = PropertyManager.GetAllList();
            StopCoroutineInvoke();
            if (type == 1)
            {
                // The kill flag is true when the hp of the data fetched at join time reads 0 at
                // the moment of this hit.
                this._coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(TweenCoroutineInvoke(this._data.hp == 0, this._def1));
            }
            else if(type == 2)
            {
                this._coroutine = Qingame.Utils.Tick.StartCoroutineInvoke(TweenCoroutineInvoke(this._data.hp == 0, this._def2));
            }
        }
        private void StopCoroutineInvoke()
        {
            if (this._coroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(this._coroutine);
                this._coroutine = null;
            }
        }

        private IEnumerator TweenCoroutineInvoke(bool v,ActivityMonsterDefinition def)
        {
            this._tweenTime = Time.time;
            // Switching off and on again restarts whatever the tween object starts on enable, even
            // if it was still showing from a previous hit.
            this._tween.SetActive(false);
            this._tween.SetActive(true);
            // The popup is activated before Init because Init may close it at once. Its OnEnable
            // must already have hooked the mask click by then.
            yield return new WaitForSeconds(0.9f);
            this._getShow.gameObject.SetActive(true);
            this._getShow.Init(def, v);
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", new string[] { this.activityInfo.definition.name, this.activityInfo.definition.des });
        }

        /// <summary>
        /// Each award entry is a cost. The first item the player holds fewer of than its count
        /// shows a shortage tip with that item's name and cancels the join. Otherwise any pending
        /// tween is stopped before the request goes out.
        /// </summary>
        private void OnJoinClick1(GameObject go)
        {
            if (this._def1 == null)
            {
                return;
            }
            for (int a = 0; a < this._def1.awardList.Count; a++)
            {
                if (ItemManager.GetItemCount(this._def1.awardList[a].id) < this._def1.awardList[a].count)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足,无法垂钓"), ItemDefined.GetInstance().GetItemName(this._def1.awardList[a].id)), 1f);
                    return;
                }
            }
            StopCoroutineInvoke();
            PropertyManager.OpenGet();
            this._data = HotfixActivityManager.activityMonsterHandler.GetMonsterData(this.activityInfo.id, this._def1.monsterType);
            // The request passes id, subId, the constant 1, monsterType and a count of 1.
            HotfixActivityManager.activityMonsterHandler.ReqJoninActivity(this._def1.id, this._def1.subId, 1, this._def1.monsterType, 1);
        }

        /// <summary>
        /// Same flow as OnJoinClick1, using the monsterType 2 definition.
        /// </summary>
        private void OnJoinClick2(GameObject go)
        {
            if (this._def2 == null)
            {
                return;
            }
            for (int a = 0; a < this._def2.awardList.Count; a++)
            {
                if (ItemManager.GetItemCount(this._def2.awardList[a].id) < this._def2.awardList[a].count)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足,无法垂钓"), ItemDefined.GetInstance().GetItemName(this._def2.awardList[a].id)), 1f);
                    return;
                }
            }
            StopCoroutineInvoke();
            PropertyManager.OpenGet();
            this._data = HotfixActivityManager.activityMonsterHandler.GetMonsterData(this.activityInfo.id, this._def2.monsterType);
            HotfixActivityManager.activityMonsterHandler.ReqJoninActivity(this._def2.id, this._def2.subId, 1, this._def2.monsterType, 1);
        }

        public override void Start()
        {
        }
    }
}

/*
 * One fund level row, holding a paid level definition and possibly a free definition at the same
 * level. Init shows the level target and the player's progress and reports whether something is
 * claimable. RefreshUI picks which claim button to show and lists free icons first, then paid
 * icons, in a reused icon grid. Clicks send award requests through ActivityManager. An award event
 * for this activity and one of the row's two sub ids runs RefreshUI again. A reward counts as
 * claimed when IsSubFinishNew or IsGetAwardOver reports it.
 */
namespace Dalnoro.Module
{
    using Dalnoro.App.Activity;
    using Dalnoro.App.Misc;
    using Dalnoro.App.Net;
    using Dalnoro.App.TimeDate;
    using Dalnoro.App.UI;
    using Dalnoro.App.User;
    using Dalnoro.Defined;
    using Dalnoro.Hotfix;
    using Dalnoro.Mount;
    using System;
    using UnityEngine;
    using System.Collections.Generic;
    
    public class ActivityDiamondFundItem : IGameHotFixItemInterface
    {
        private UILabel _targetLabel;
        private UIProgressBar _progressBar;
        private UILabel _progressLabel;
        private UIScrollView _sv;
        private UIGrid _awardGrid;
        private List<ActivityDiamondFundIcon> _iconList = new List<ActivityDiamondFundIcon>();
        private ActivityInfo _info;
        private ActivityFundLevelDefinition _def;
        /// <summary>
        /// Free-tier definition at this row's level, or null. It is recomputed on every Init and
        /// RefreshUI.
        /// </summary>
        private ActivityFundLevelDefinition _freeDefinion;
        private GameObject _finishSign;
        private Transform _rewardBtn;
        private Transform _rewardEffect;
        private Transform _firstGetBtn;
        private Transform _firstGetEffect;
        private PrefabMount _prefab;
        /// <summary>
        /// Icon prefab from PrefabMount that GetIcon clones into the award grid.
        /// </summary>
        public GameObject itemObject;

        /// <summary>
        /// The two button lookups may return null, and each effect is searched for only under a
        /// button that was found.
        /// </summary>
        public override void Awake()
        {
           
            this._targetLabel = base.transform.Find("TargetLabel").GetComponent<UILabel>();
            this._progressBar = base.transform.Find("ProgressBar").GetComponent<UIProgressBar>();
            this._progressLabel = this._progressBar.transform.Find("ProgressLabel").GetComponent<UILabel>();
            this._sv = base.transform.Find("Scroll View").GetComponent<UIScrollView>();
            this._awardGrid = this._sv.transform.Find("Table").GetComponent<UIGrid>();
            this._finishSign = base.transform.Find("FinishSign").gameObject;
            this._prefab = base.transform.GetComponent<PrefabMount>();
            this.itemObject = this._prefab.GetGameObject("ActivityDiamondFundIcon");
            this._rewardBtn = base.transform.Find("RewardBtn");
            if (this._rewardBtn != null)
            {
                this._rewardEffect = this._rewardBtn.Find("Effect");
            }
            this._firstGetBtn = base.transform.Find("FirstGetBtn");
            if (this._firstGetBtn != null)
            {
                this._firstGetEffect = this._firstGetBtn.Find("Effect");
            }
            // This is the same object as _sv. Its panel gets addOrder 5 only when the row sits
            // under some UIPanel.
            UIScrollView scrollView = base.transform.Find("Scroll View").GetComponent<UIScrollView>();
            if (base.transform.GetComponentInParent<UIPanel>() != null)
            {
                scrollView.GetComponent<UIPanel>().addOrder = 5;
            }
        }

        public void Init(ActivityInfo info, ActivityFundLevelDefinition def, ref bool isCanAward)
        {
            this._info = info;
            this._def = def;
            this._targetLabel.text = string.Format(LangDefined.GetText("达到{0}级"), def.level);
            // At level 30 with a target of 40, the bar gets 0.75 and the label reads "30/40".
            this._progressBar.value = UserManager.level / (float) def.level;
            this._progressLabel.text = UserManager.level.ToString() + "/" + def.level.ToString();
            this._freeDefinion = this.GetFreeDefinion();
            // The flag is shared by reference across rows. Once an earlier row sets it, later rows
            // skip the check.
            if (!isCanAward)
            {
                isCanAward = this.GetCanRewardByIndex();
            }
            this.RefreshUI();
        }

         /// <summary>
         /// Returns false below the level or with no _info. It returns true when a free tier exists
         /// and is unclaimed, or when the paid reward is unclaimed and the player has joined.
         /// Example: level 40, target 30, free claimed, paid unclaimed, not joined gives false.
         /// </summary>
         private bool GetCanRewardByIndex()
        {
            if (this._info != null)
            {
                  //如果当前等级不可以领取，返回false
                  if (UserManager.level < this._def.level) {
                      return false;
                  }
              //免费奖励可领取
              if (this._freeDefinion != null && !(HotActivityFundLevelHandler.IsSubFinishNew(ActivityManager.activityFundLevelHandler, this._freeDefinion.id, this._freeDefinion.subId) || ActivityManager.IsGetAwardOver(this._info, this._freeDefinion)))
              {
                  return true;
              }
              if (!(HotActivityFundLevelHandler.IsSubFinishNew(ActivityManager.activityFundLevelHandler, this._def.id, this._def.subId) || ActivityManager.IsGetAwardOver(this._info, this._def)) && ActivityManager.activityFundLevelHandler.IsJoin(this._info))
              {
                return true;
              }
            }
            return false;
        }
   
        /// <summary>
        /// A null definition hides the icon instead of filling it.
        /// </summary>
        private void InitIcon(ActivityFundLevelDefinition def, ActivityDiamondFundIcon icon, uint id, uint count, bool isFree, bool isGet)
        {
            if (def != null)
            {
                icon.gameObject.SetActive(true);
                icon.Init(id, count, isFree, isGet);
            }
            else
            {
                icon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// flag ends true when no free tier exists or the free reward is claimed. Only then does
        /// the regular button show; otherwise the first-get button takes its place. The regular
        /// button's label key depends only on whether a free tier exists.
        /// </summary>
        public void RefreshUI()
        {
            bool flag = true;
            this._freeDefinion = this.GetFreeDefinion();
            if (this._freeDefinion == null)
            {
                this._rewardBtn.gameObject.SetActive(true);
                this._firstGetBtn.gameObject.SetActive(false);
                this.Refresh(this._def, this._rewardBtn, this._rewardEffect, false);
                this._rewardBtn.Find("Label").GetComponent<UILabel>().text = LangDefined.GetText("领取");
            }
            else
            {
                flag = HotActivityFundLevelHandler.IsSubFinishNew(ActivityManager.activityFundLevelHandler, this._freeDefinion.id, this._freeDefinion.subId) || ActivityManager.IsGetAwardOver(this._info, this._freeDefinion);
                if (flag)
                {
                    this._rewardBtn.gameObject.SetActive(true);
                    this._firstGetBtn.gameObject.SetActive(false);
                    this.Refresh(this._def, this._rewardBtn, this._rewardEffect, false);
                }
                else
                {
                    this._rewardBtn.gameObject.SetActive(false);
                    this._firstGetBtn.gameObject.SetActive(true);
                    this.Refresh(this._freeDefinion, this._firstGetBtn, this._firstGetEffect, true);
                }
                this._rewardBtn.Find("Label").GetComponent<UILabel>().text = LangDefined.GetText("继续领取");
            }
            int index = 0;
            // Ids and counts pair by position. With 3 ids and 2 counts, 2 icons are shown. A null
            // array on either side shows none.
            uint[] numArray = HotActivityFundLevelDefinition.itemId(this._freeDefinion);
            uint[] numArray2 = HotActivityFundLevelDefinition.itemCount(this._freeDefinion);
            int num3 = 0;
            if ((numArray != null) && (numArray2 != null))
            {
                num3 = Math.Min(numArray.Length, numArray2.Length);
            }
            // Free icons take the first slots, are never locked, and are marked selected once flag
            // is true.
            for (int i = 0; i < num3; i++)
            {
                ActivityDiamondFundIcon icon = this.GetIcon(index);
                this.InitIcon(this._freeDefinion, icon, numArray[i], numArray2[i], true, flag);
                index++;
            }
            numArray = HotActivityFundLevelDefinition.itemId(this._def);
            numArray2 = HotActivityFundLevelDefinition.itemCount(this._def);
            int length = 0;
            if ((numArray != null) && (numArray2 != null))
            {
                length = Math.Min(numArray.Length, numArray2.Length);
            }
            bool isGet = HotActivityFundLevelHandler.IsSubFinishNew(ActivityManager.activityFundLevelHandler, this._def.id, this._def.subId) || ActivityManager.IsGetAwardOver(this._info, this._def);
            for (int j = 0; j < length; j++)
            {
                ActivityDiamondFundIcon icon2 = this.GetIcon(index);
                // Paid icons show the lock until the player has joined the fund.
                this.InitIcon(this._def, icon2, numArray[j], numArray2[j], ActivityManager.activityFundLevelHandler.IsJoin(this._info), isGet);
                index++;
            }
            // The finish sign needs the paid reward claimed and the free reward claimed or absent.
            this._finishSign.SetActive(isGet && flag);
            // Unused icons stay in _iconList for reuse. Hiding them runs their OnDisable, which
            // returns their pooled CommonIcon.
            for (int i = index; i < this._iconList.Count; i++)
            {
                this._iconList[i].gameObject.SetActive(false);
            }
            this._awardGrid.Reposition();
            this._sv.ResetPosition();
        }

        /// <summary>
        /// Reuses the icon at that slot when one exists. Otherwise it clones itemObject into the
        /// grid, runs InitAwake so Awake caches its lock, and appends it, so indexes match list
        /// positions.
        /// </summary>
        private ActivityDiamondFundIcon GetIcon(int index)
        {
            if (index < this._iconList.Count)
            {
                ActivityDiamondFundIcon item = this._iconList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            HotfixItem hotfixItem = NGUITools.AddChild(this._awardGrid.gameObject, this.itemObject).GetComponent<HotfixItem>();
            hotfixItem.gameObject.SetActive(true);
            hotfixItem.InitAwake();
            ActivityDiamondFundIcon icon2 = hotfixItem.panel as ActivityDiamondFundIcon;
            this._iconList.Add(icon2);
            return icon2;
        }

        /// <summary>
        /// Returns the first child with type "2" at this row's level. For a row at level 20, a type
        /// "2" child at level 20 matches and one at level 30 does not.
        /// </summary>
        private ActivityFundLevelDefinition GetFreeDefinion()
        {
            List<BaseChildActivityDefinition> childList = ActivityDefined.GetInstance().GetActivityDefinition(this._info.id).childList;
            for (int j = 0; j < childList.Count; j++)
            {
                ActivityFundLevelDefinition definition = childList[j] as ActivityFundLevelDefinition;
                string str = null;
                definition.passHotData.TryGetValue("type", out str);
                if (((str == "2") && (this._def.level == definition.level)))
                {
                    return definition;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks run in order and the first match wins: claimed or a mailId above 0 hides the
        /// button and returns. A free reward, or a paid reward with the player joined, greys the
        /// button and hides the effect below the level. A paid reward with the player not joined is
        /// shown grey. Only these non-returning branches reach the final SetActive(true).
        /// </summary>
        private void Refresh(ActivityFundLevelDefinition def, Transform button, Transform effect, bool isFree)
        {
            bool flag = HotActivityFundLevelHandler.IsSubFinishNew(ActivityManager.activityFundLevelHandler, def.id, def.subId) || ActivityManager.IsGetAwardOver(this._info, def);
            if (effect != null)
            {
                effect.gameObject.SetActive(false);
            }
            if (button != null)
            {
                string str = string.Empty;
                // The "mailId" entry is parsed with ToUInt32.
                def.passHotData.TryGetValue("mailId", out str);
                uint num = str.ToUInt32();
                if (flag)
                {
                    button.gameObject.SetActive(false);
                    return;
                }
                else if (num > 0)
                {
                    button.gameObject.SetActive(false);
                    return;
                }
                else if (isFree)
                {
                    bool flag2 = UserManager.level < def.level;
                    if (effect != null)
                    {
                        effect.gameObject.SetActive(!flag2);
                    }
                    button.GetComponent<UISprite>().SetGray(flag2);
                }
                else if (ActivityManager.activityFundLevelHandler.IsJoin(this._info))
                {
                    bool flag3 = UserManager.level < def.level;
                    if (effect != null)
                    {
                        effect.gameObject.SetActive(!flag3);
                    }
                    button.GetComponent<UISprite>().SetGray(flag3);
                }
                else
                {
                    button.GetComponent<UISprite>().SetGray(true);
                }
                button.gameObject.SetActive(true);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (this._rewardBtn != null)
            {
                UIEventListener.Get(this._rewardBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnItemClickReward);
            }
            if (this._firstGetBtn != null)
            {
                UIEventListener.Get(this._firstGetBtn.gameObject).onClick -= new UIEventListener.VoidDelegate(this.OnFirstClickReward);
            }
            ActivityManager.OnGetActivityAwardEvent -= new Action<uint, uint, string>(this.ActivityManager_OnGetActivityAwardEvent);
        }

        /// <summary>
        /// Attaches click handlers only to buttons found in Awake; OnDisable detaches the same set.
        /// </summary>
        public override void OnEnable()
        {
            if (this._rewardBtn != null)
            {
                UIEventListener.Get(this._rewardBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnItemClickReward);
            }
            if (this._firstGetBtn != null)
            {
                UIEventListener.Get(this._firstGetBtn.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnFirstClickReward);
            }
            ActivityManager.OnGetActivityAwardEvent += new Action<uint, uint, string>(this.ActivityManager_OnGetActivityAwardEvent);
        }

        /// <summary>
        /// Redraws only for this activity and for either the paid or the free sub id.
        /// </summary>
        private void ActivityManager_OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            if (id == this._info.id)
            {
                if ((subId == this._def.subId) || ((this._freeDefinion != null) && (subId == this._freeDefinion.subId)))
                {
                    this.RefreshUI();
                }
            }
        }

        /// <summary>
        /// Below the free tier's level only a tip is shown. If the paid reward is claimed or the
        /// player has not joined, only the free sub id is requested. Otherwise both sub ids are
        /// passed, e.g. free 7 and paid 8 give "[7,8]".
        /// </summary>
        private void OnFirstClickReward(GameObject go)
        {
            if (this._info != null)
            {
                if (UserManager.level < this._freeDefinion.level)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("当前等级不够！"), 1f);
                }
                else
                {
                    bool flag = HotActivityFundLevelHandler.IsSubFinishNew(ActivityManager.activityFundLevelHandler, this._def.id, this._def.subId) || ActivityManager.IsGetAwardOver(this._info, this._def);
                    if (flag || !ActivityManager.activityFundLevelHandler.IsJoin(this._info))
                    {
                        ActivityManager.ReqGetActivityAward(this._freeDefinion.id, this._freeDefinion.subId, null, 0);
                    }
                    else
                    {
                        ActivityManager.ReqGetActivityAward(this._freeDefinion.id, this._freeDefinion.subId, string.Concat(new object[] { "[", this._freeDefinion.subId, ",", this._def.subId, "]" }), 0);
                    }
                }
            }
        }

        /// <summary>
        /// Join state is checked before level, then the paid reward is requested.
        /// </summary>
        private void OnItemClickReward(GameObject go)
        {
            if (this._info != null)
            {
                if (!ActivityManager.activityFundLevelHandler.IsJoin(this._info))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("需要开通成长基金"), 1f);
                }
                else
                {
                    if (UserManager.level < this._def.level)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("当前等级不够！"), 1f);
                    }
                    else
                    {
                        ActivityManager.ReqGetActivityAward(this._def.id, this._def.subId, null, 0);
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}

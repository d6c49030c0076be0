/*
 * Runs the main legend screen. It shows the current or next period with a countdown, the player's
 * help-hero slot with its collected award, and a scrolling list of ended periods. Init fills every
 * part and requests friend help-hero data. OnEnable and OnDisable pair up the button clicks, three
 * manager events and a per-second RefreshTime tick. Manager events lead to RefreshGetAward or
 * RefreshSelfHelpHeroShow. Choosing a help hero goes through HeroSelectPanel, whose callback
 * OnHeroSelect sends ReqChooseAddHero. The reply event then redraws the slot.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    class HeroLegendMainPanel : IGameHotFixPanelInterface
    {
        public Dalnoro.App.Loader.UIPreviewLoader curHeroLegendTexture;
        public UILabel nameLabel;
        public UILabel curStateLabel;
        public UILabel timeLabel;
        public UILabel enterLabel;
        public UILabel awardLabel;
        public GameObject iconParent;
        public CommonIcon heroIcon;
        public ItemIconLoad awardIcon;
        public GameObject addHeroBtn;
        public GameObject getAwardBtn;
        public GameObject helpBtn;
        public UIScrollView sv;
        public GameObject item;
        public UIGrid grid;

        /// <summary>
        /// A pool of history cards filled by GetItem and reused across Init calls.
        /// </summary>
        public List<HeroLegendHistoryItem> items;

        public override void Awake()
        {
            nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();

            curHeroLegendTexture = transform.Find("curTexutre").AddComponent<UIPreviewLoader>();
            curStateLabel = transform.Find("curTexutre/state").GetComponent<UILabel>();

            awardLabel = transform.Find("HeroSettingGroup/awardlabel").GetComponent<UILabel>();
            awardIcon = transform.Find("HeroSettingGroup/awardIcon").AddComponent<ItemIconLoad>();

            enterLabel = transform.Find("curTexutre/enterLabel").GetComponent<UILabel>();
            timeLabel = transform.Find("curTexutre/limitTimeLabel").GetComponent<UILabel>();

            items = new List<HeroLegendHistoryItem>();
            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            // Template that history cards are cloned from.
            item = GetComponent<PrefabMount>().GetGameObject("HeroLegendHistoryItem");

            getAwardBtn = transform.Find("HeroSettingGroup/AwardBtn").gameObject;
            iconParent = transform.Find("HeroSettingGroup/heroIcon").gameObject;
            helpBtn = transform.Find("HelpBtn").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The award icon always shows the item from HotProjectDefined.heroLegend_reinforceId.
            awardIcon.Init(HotProjectDefined.heroLegend_reinforceId);
            // The hero icon is taken from the icon cache once and reused. It has isTrigger turned
            // off.
            if (heroIcon == null)
            {
                heroIcon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddComponent(iconParent);
                heroIcon.isTrigger = false;
            }
            RefreshSelfHelpHeroShow();

            // The reply to this request arrives later through the manager's events.
            HeroLegendManager.ReqGetFriendAddHero();

            RefreshLeftCurShow();

            System.DateTime serverTime = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
            // Definitions are listed in order, and listing stops at the first one whose end time
            // is still ahead. Any later definition is not shown, even if it has ended.
            for (int i = 0; i < HeroLegendTimeDefined.GetInstance().defs.Count; i++)
            {
                HeroLegendTimeDefintion def = HeroLegendTimeDefined.GetInstance().defs[i];
                if (serverTime < def.endTime)//还没有的第一行
                {
                    break;
                }
                // Index i reuses the pooled card i, or creates it when the pool is shorter.
                GetItem(i).Init(def);
            }

            // Called after the cards are added so the grid lays them out.
            grid.Reposition();
            RefreshTime();
            RefreshGetAward();
            if (HeroLegendManager.GetCurData() != null && !HotfixPlayerPrefsUtil.GetHeroLegendDialog(HeroLegendManager.GetCurData().TimeId))
            {
                // 因为中途跳转GotoOpenModule不需要显示对话才预加载，解决面板效果不会立刻出现问题
                PreloadManager.AddUIModule(HotfixUIModuleName.HeroLegendOpenPanel);
            }
        }

        public void RefreshGetAward()
        {
            awardLabel.text = HeroLegendManager.helpHeroData.award.ToString();
            // The button is grayed when there is no award to collect. OnClickGetAward applies the
            // same zero test.
            getAwardBtn.GetComponent<UIWidget>()?.SetGray(HeroLegendManager.helpHeroData.award == 0);
        }

        private void RefreshSelfHelpHeroShow()
        {
            // heroIcon must already exist, which Init ensures before the first call.
            HeroInfo heroInfo = HeroManager.GetInfoByUid(HeroLegendManager.helpHeroData.helpHeroUid);
            if (heroInfo != null)
            {
                heroIcon.Init(heroInfo);
            }
            else
            {
                heroIcon.Clear();
            }
        }

        private void RefreshLeftCurShow()
        {
            // A running period is shown directly. Otherwise the manager's show definition is used
            // with a state label, or a placeholder when there is none.
            HeroLegendData data = HeroLegendManager.GetCurData();
            curHeroLegendTexture.gameObject.SetActive(true);
            if (data != null)
            {
                nameLabel.text = data.timeDef.name;
                curHeroLegendTexture.Init(HotfixAssetChildPath.PreviewHeroLegendSmall, data.timeDef.resId);
                curStateLabel.text = LangDefined.GetText("开启中");
                enterLabel.gameObject.SetActive(true);
            }
            else
            {
                enterLabel.gameObject.SetActive(false);
                HeroLegendTimeDefintion def = HeroLegendManager.GetShowDef();
                if (def != null)
                {
                    nameLabel.text = def.name;
                    System.DateTime now = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
                    // If now lies between start and end, neither branch runs and the state label
                    // keeps its earlier text.
                    if (now > def.endTime)
                    {
                        curStateLabel.text = LangDefined.GetText("已结束");
                    }
                    else if (now < def.startTime)
                    {
                        curStateLabel.text = LangDefined.GetText("未开启");
                    }
                    curHeroLegendTexture.Init(HotfixAssetChildPath.PreviewHeroLegendSmall, def.resId);
                }
                else//下一期也没有的情况
                {
                    curStateLabel.text = LangDefined.GetText("尽请期待");
                    curHeroLegendTexture.gameObject.SetActive(false);
                }
            }
            // Refreshes the countdown together with the card.
            RefreshTime();
        }

        public void RefreshTime()
        {
            HeroLegendData data = HeroLegendManager.GetCurData();
            // Hidden by default and shown only in the branches that have a countdown.
            timeLabel.gameObject.SetActive(false);
            if (data != null)
            {
                timeLabel.gameObject.SetActive(true);
                System.DateTime serverLocalDateTime = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
                TimeSpan ts = data.timeDef.endTime - serverLocalDateTime;
                double seconds = ts.TotalSeconds;
                // A period whose end has passed gives a negative span, which is clamped to 0
                // before the unsigned cast.
                if (seconds <= 0) seconds = 0;
                timeLabel.text = string.Format(LangDefined.GetText("{0}结束"), Dalnoro.App.TimeDate.TimeUtil.Format((uint)seconds, false, false));
            }
            else
            {
                HeroLegendTimeDefintion def = HeroLegendManager.GetShowDef();
                if (def != null)
                {
                    System.DateTime now = Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime();
                    if (now > def.endTime)
                    {
                        timeLabel.gameObject.SetActive(false);
                        return;
                    }
                    else if (now < def.startTime)
                    {
                        TimeSpan ts = def.startTime - now;
                        double seconds = ts.TotalSeconds;
                        if (seconds <= 0) seconds = 0;

                        timeLabel.gameObject.SetActive(true);
                        timeLabel.text = string.Format(LangDefined.GetText("{0}开启"), Dalnoro.App.TimeDate.TimeUtil.Format((uint)seconds, false, false));
                    }
                }
                else//下一期也没有的情况
                {
                    // This repeats the no-definition state from RefreshLeftCurShow. It runs every
                    // second while enabled.
                    curStateLabel.text = LangDefined.GetText("尽请期待");
                    curHeroLegendTexture.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns the pooled card at index, or clones the template under the grid and appends it.
        /// The new card lands at items.Count, so callers ask for indexes in order, as Init does.
        /// For example, with 3 cards, index 3 creates the fourth.
        /// </summary>
        public HeroLegendHistoryItem GetItem(int index)
        {
            if (items.Count > index)
            {
                return items[index];
            }

            HeroLegendHistoryItem tempHistory = HotfixUIUtil.AddHotfixItemComponent<HeroLegendHistoryItem>(NGUITools.AddChild(grid.transform, item).transform);
            items.Add(tempHistory);
            return tempHistory;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(curHeroLegendTexture.gameObject).onClick -= OnClickCurLegend;
            UIEventListener.Get(iconParent.gameObject).onClick -= OnClickAddHero;
            UIEventListener.Get(getAwardBtn).onClick -= OnClickGetAward;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelp;
            HeroLegendManager.OnReqChooseAddHero -= OnReqChooseHelpHero;
            HeroLegendManager.OnHelpFirendPush -= OnHelpPush;
            HeroLegendManager.OnReqGetAwardBack -= OnGetAward;

            // Removes the per-second refresh added in OnEnable.
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(curHeroLegendTexture.gameObject).onClick += OnClickCurLegend;
            UIEventListener.Get(iconParent.gameObject).onClick += OnClickAddHero;
            UIEventListener.Get(getAwardBtn).onClick += OnClickGetAward;
            HeroLegendManager.OnReqChooseAddHero += OnReqChooseHelpHero;
            HeroLegendManager.OnHelpFirendPush += OnHelpPush;
            HeroLegendManager.OnReqGetAwardBack += OnGetAward;
            UIEventListener.Get(helpBtn).onClick += OnClickHelp;
            Tick.AddSecondsInvoke(RefreshTime);
        }


        private void OnHelpPush()
        {
            RefreshGetAward();
        }

        /// <summary>
        /// 更新领取之后的奖励
        /// </summary>
        private void OnGetAward()
        {
            RefreshGetAward();
        }

        private void OnClickGetAward(GameObject go)
        {
            // A request is sent only when there is a positive award. This matches the grayed
            // button.
            if (HeroLegendManager.helpHeroData.award > 0)
            {
                HeroLegendManager.ReqGetAddHeroAward();
            }
        }

        private void OnClickHelp(GameObject go)
        {
            // Opens DesPanel with the "HeroLegend" text definition.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("HeroLegend"));
        }

        public override void Start()
        {
        }

        private void OnClickCurLegend(GameObject go)
        {
            // With a running period, that period becomes the selection before HeroLegendPanel
            // opens.
            if (HeroLegendManager.GetCurData() != null)
            {
                HeroLegendManager.SetSelectData(HeroLegendManager.GetCurData().TimeId);
                UIManager.ShowModule(HotfixUIModuleName.HeroLegendPanel);
            }
            else//没有开启提示
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当前没有进行中的英雄传奇"));
            }
        }

        /// <summary>
        /// Reused on each click and cleared before filling.
        /// </summary>
        public List<HeroSelectItemInfo> selectList = new List<HeroSelectItemInfo>();
        public List<HeroInfo> sortList = new List<HeroInfo>();
        private void OnClickAddHero(GameObject go)
        {
            HeroSelectPassData passData = new HeroSelectPassData(this.OnHeroSelect, 1, null, 0, null);
            var heroes = HeroManager.GetList();
            passData.IsSortLock = false;
            selectList.Clear();
            sortList.Clear();
            sortList.AddRange(heroes);
            // All heroes are copied and then sorted with UnitSortUtil.HeroSort_Rank_Lv_Camp_Id_Uid
            // before being offered.
            sortList.Sort(UnitSortUtil.HeroSort_Rank_Lv_Camp_Id_Uid);
            for(int i = 0; i < sortList.Count; i++)
            {
                // The current help hero is passed in as preselected.
                HeroSelectItemInfo item = new HeroSelectItemInfo(sortList[i], HeroLegendManager.helpHeroData.helpHeroUid == sortList[i].uid);
                selectList.Add(item);
            }
            passData.list = selectList;
            UIManager.ShowModule("HeroSelectPanel", passData);
        }

        /// <summary>
        /// Sends the first selected entry found by the loop.
        /// </summary>
        private void OnHeroSelect(object arg1, List<HeroSelectItemData> selectList)
        {
            // Each entry is cast to HeroSelectItemInfo. If nothing is selected, no request is
            // sent.
            for(int i = 0; i < selectList.Count; i++)
            {
                if(((HeroSelectItemInfo)selectList[i]).isSelect)
                {
                    HeroLegendManager.ReqChooseAddHero(selectList[i].heroInfo.uid);
                    return;
                }
            }
        }

        /// <summary>
        /// 返回更新当前选中的好友
        /// </summary>
        private void OnReqChooseHelpHero()
        {
            RefreshSelfHelpHeroShow();
        }
    }
}

/*
 * Builds the throne history window. A panel lists past rounds, and each row shows a date plus one
 * slot per throne type with the holder's portrait, name, level, title, honor and likes. Init draws
 * the history the handler already holds and then requests the full history; while the panel is
 * enabled, each CurAllHistoryBack event rebuilds the list. Row data travels as the
 * ThroneHistoryData stored under the "info" key of each loop info, and ThroneHistoryItem reads it
 * from there before passing each slot its SingleThroneHistroyData.
 */
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;
using Dalnoro.App.Utils;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.ThroneNew;
using Qingame.Utils;
using System;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class ThroneHistoryPanel : IGameHotFixPanelInterface
    {
        private GameObject ItemPrefab;
        /// <summary>
        /// Awake replaces this instance with the component added to the Scroll View object, and the
        /// panel draws through that one.
        /// </summary>
        HotfixCurrencyLoopScrollView _sv = new HotfixCurrencyLoopScrollView();
        private GameObject empty;
        public override void Awake()
        {
            this.maskClickClose = false;
            // The row prefab is looked up in the PrefabMount by the class name of
            // ThroneHistoryItem, so renaming the class changes the lookup key.
            this.ItemPrefab = this.transform.GetComponent<Dalnoro.Mount.PrefabMount>().GetGameObject(typeof(ThroneHistoryItem).Name);

            UIGrid tempGrid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            this._sv = this.transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            // Cell sizes come from the grid under the scroll view, so rows keep the authored
            // spacing.
            this._sv.ConfigScrollView(this.ItemPrefab, ArrangeDirection.Vertical, tempGrid.cellWidth, tempGrid.cellHeight, 0f, 1, false);
            this.empty = this.transform.Find("empty").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Drawing the cached list first shows earlier data at once; the request's reply raises
            // CurAllHistoryBack, which redraws through OnHistoryBack.
            this.RefreshList();
            ThroneNewManager.curHandler.ReqThroneAllHistory();
        }

        private void RefreshList()
        {
            List<ThroneHistoryData> datas = ThroneNewManager.curHandler.hisotroyList;
            List<HotfixCurrencyLoopBaseInfo> dataList = new List<HotfixCurrencyLoopBaseInfo>();
            for(int i=0;i< datas.Count;++i)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                // ThroneHistoryItem.Init reads the entry back under this same key, so both places
                // must change together.
                info.hotfixExtendedDict["info"] = datas[i];
                dataList.Add(info);
            }
            this._sv.Init(dataList, -1, false);
            // The empty marker is shown only when there are no history entries.
            this.empty.SetActive(datas == null || datas.Count==0);
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {

        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means replies arriving while the
            // panel is hidden do not redraw it.
            ThroneNewManager.CurAllHistoryBack += OnHistoryBack;
        }

        public override void OnDisable()
        {
            ThroneNewManager.CurAllHistoryBack -= OnHistoryBack;
        }

        private void OnHistoryBack()
        {
            this.RefreshList();
        }
    }

   public class ThroneHistoryItem : IGameHotFixLoopItemInterface
    {
        private UILabel timeLabel;
        private Transform transform => gameObject.transform;
        /// <summary>
        /// One slot per child of the items node, in child order; a slot's index decides which
        /// throne type it shows.
        /// </summary>
        private List<ThroneHistorySingleItem> items = new List<ThroneHistorySingleItem>();

        public override void Awake()
        {
            this.timeLabel= this.transform.Find("timeLabel").GetComponent<UILabel>();
            Transform itemGroup= this.transform.Find("items");
            for (int i = 0; i < itemGroup.childCount; ++i)
            {
                Transform item = itemGroup.GetChild(i);
                // Each child gets its own ThroneHistorySingleItem, so the slot count follows the
                // prefab's child count.
                items.Add(item.AddHotfixItemComponent<ThroneHistorySingleItem>());
            }
        }

        public override void Init(System.Object obj)
        {
            // The argument must be a HotfixCurrencyLoopBaseInfo whose "info" entry holds
            // ThroneHistoryData, as RefreshList builds it; anything else fails here.
            ThroneHistoryData info = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["info"] as ThroneHistoryData;
            // The round's start time is converted to server-local time and shown as a zero-padded
            // year-month-day date.
            this.timeLabel.text = info.startTime.ToServerLocalDateTime().ToString("yyyy-MM-dd");
            for(int i=0;i< items.Count;++i)
            {
                // Slot i shows the entry of type i + 1: slot 0 shows type 1 and slot 2 shows type
                // 3, and when no type 2 entry exists, slot 1 is hidden.
                SingleThroneHistroyData data = info.datas.Find(p=>p.type==i+1);
                if (data != null)
                {
                    items[i].gameObject.SetActive(true);
                    items[i].Init(data);
                }
                else
                {
                    items[i].gameObject.SetActive(false);
                }
            }
        }

        public override void RefreshUI()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }
    }

   public class ThroneHistorySingleItem: IGameHotFixItemInterface
    {
        private PlayerHeadIcon PlayerHeadIcon;
        private UILabel nameLabel;
        private UILabel levelLabel;
        private Transform titleExtend;
        private Transform honor;

        private UILabel throneNameLabel;
        private UILabel likeLabel;

        public override void Awake()
        {
            // Every part is found by a fixed child path, so renaming a node in the prefab makes
            // Find return null and breaks this method.
            PlayerHeadIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(this.transform.Find("PlayerInfoGroup/headIcon"));
            titleExtend = this.transform.Find("PlayerInfoGroup/titleExtend");
            honor = this.transform.Find("PlayerInfoGroup/honor");
            levelLabel = this.transform.Find("PlayerInfoGroup/_levelLabel").GetComponent<UILabel>();
            nameLabel = this.transform.Find("PlayerInfoGroup/_nickNameLabel").GetComponent<UILabel>();
            throneNameLabel= this.transform.Find("throneNameLabel").GetComponent<UILabel>();
            likeLabel= this.transform.Find("PlayerInfoGroup/_likeLabel").GetComponent<UILabel>();
        }

        public void Init(SingleThroneHistroyData parm)
        {
            this.PlayerHeadIcon.Init(parm.role.headImg, parm.role.headBorder, parm.role.headPath, 1);
            // An empty nickname marks a robot holder, whose name comes from the robot table for
            // the throne type instead.
            if (!string.IsNullOrEmpty(parm.role.nickName))
            {
                nameLabel.text = parm.role.nickName;
            }
            else
            {
                ThroneRobotDefintion robotInfo = ThroneNewManager.curHandler.GetRobotInfo((uint)parm.type, 1);
                this.nameLabel.text = robotInfo.name;
            }
            this.levelLabel.text = parm.role.level.ToString();
            UIUtil.AddTitle(this.titleExtend, parm.role.titleId, false, 2, 1);
            UIUtil.AddHonor(this.honor, parm.role.honorId, false, 2, 1);
            // The throne name is looked up by the entry's type, the same type that chose this
            // slot.
            this.throneNameLabel.text= ThroneNewManager.curHandler.GetThroneName((uint)parm.type);
            // The like count is shown as a plain number.
            this.likeLabel.text = parm.like.ToString();
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }
    }
}

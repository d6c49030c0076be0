/*
 * Lists the player's cards in a scrolling grid with two modes: choosing which cards are in use,
 * and marking cards to break down for card points. The panel builds one NewMysterCardSelectInfo
 * per owned card and passes those same objects to the scroll items. Controllers flip flags on
 * them, and OnlyRefreshItems redraws the visible items without rebuilding the list. Each item's
 * click goes through OnClickCard to the current controller, either the break controller or the set
 * controller. Manager events for breaking, getting and refreshing cards are subscribed only while
 * the panel is enabled, and they trigger a full rebuild or a point update.
 */
using Qingame;
using Dalnoro.App;
using Dalnoro.App.Utils;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using System;
using Dalnoro.Enums;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    /// <summary>
    /// Per-card view state. isSelect mirrors whether the uid is in the manager's Cards list.
    /// isSelectToBreak is a local mark that RefreshAll always resets to false.
    /// </summary>
    public class NewMysterCardSelectInfo
    {
        public NewMysteryCardInfo source;
        public bool isSelect;
        public bool isSelectToBreak;
    }
    /// <summary>
    /// Mode object that receives card clicks from the panel. Its panel field must be set before
    /// ClickCard runs; Init does this for the panel's two controllers.
    /// </summary>
    public abstract class NewMysterCardListPanelControler
    {
        public NewMysteryCardListPanel panel;
        public abstract void ClickCard(NewMysterCardSelectInfo card);
    }
    public class NewMysterCardBreakContrler : NewMysterCardListPanelControler
    {
        /// <summary>
        /// A break mark can only be toggled on a card that is not in use. After toggling, the item
        /// flags and the confirm button's gray state are redrawn. A card in use gets a floating tip
        /// instead, so it cannot be marked through this path.
        /// </summary>
        public override void ClickCard(NewMysterCardSelectInfo card)
        {
            if(!card.isSelect)
            {
                card.isSelectToBreak = !card.isSelectToBreak;
                panel.OnlyRefreshItems();
                panel.RefreshBtnState();
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("不能分解使用中的卡牌"), 1);
            }
        }
    }
    public class NewMysterCardSetContrler : NewMysterCardListPanelControler
    {
        public override void ClickCard(NewMysterCardSelectInfo card)
        {
            // Nothing changes unless the manager reports that card settings can be edited now.
            if (NewMysteryAppendManager.CanSettingCard(true))
            {
                // Deselecting always goes ahead. Afterwards the uid of every still-selected card,
                // in panel order, is sent to SetCard, so the manager receives the whole set rather
                // than a change.
                if (card.isSelect)
                {
                    card.isSelect = false;
                    panel.OnlyRefreshItems();
                    List<uint> selectedUids = new List<uint>();
                    foreach(NewMysterCardSelectInfo c in panel.selectCardInfo)
                    {
                        if(c.isSelect)
                        {
                            selectedUids.Add(c.source.uid);
                        }
                    }
                    NewMysteryAppendManager.SetCard(selectedUids);
                }
                else
                {
                    // Selecting goes ahead only while the number already selected is below
                    // maxSetCardNum. For example, with a limit of 3 and 3 cards selected, a fourth
                    // click shows the limit tip and changes nothing.
                    int cureetSelectcount = 0;
                    foreach (var t in panel.selectCardInfo)
                    {
                        if (t.isSelect)
                        {
                            cureetSelectcount++;
                        }
                    }
                    if(cureetSelectcount < NewMysteryAppendManager.maxSetCardNum)
                    {
                        card.isSelect = true;
                        panel.OnlyRefreshItems();
                        List<uint> selectedUids = new List<uint>();
                        foreach (NewMysterCardSelectInfo c in panel.selectCardInfo)
                        {
                            if (c.isSelect)
                            {
                                selectedUids.Add(c.source.uid);
                            }
                        }
                        NewMysteryAppendManager.SetCard(selectedUids);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("设置已达到上限"), 1);
                    }


                }
            }
        }
    }
    public class NewMysteryCardListPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Both controllers are created once per panel. _controller holds one of them by reference,
        /// and RefreshAll compares against these fields to choose which button group to show.
        /// </summary>
        private NewMysterCardListPanelControler breaker = new NewMysterCardBreakContrler();
        private NewMysterCardListPanelControler setter = new NewMysterCardSetContrler();
        public NewMysterCardListPanelControler _controller;
        /// <summary>
        /// Rebuilt from scratch by RefreshAll, which drops any break marks not yet sent. The scroll
        /// items hold references to these same objects.
        /// </summary>
        public List<NewMysterCardSelectInfo> selectCardInfo = new List<NewMysterCardSelectInfo>();
        private Transform normalGroup;
        private Transform breakGroup;
        private GameObject _cancelBtn;
        private GameObject _confirmlBtn;
        private GameObject _breakBtn;
        private GameObject _getCardlBtn;
        private UILabel _cardPoint;
        private HotfixCurrencyLoopScrollView _cardSv;

        #region 生成属性
        PrefabMount _perfabMount;
        private GameObject _newMysterySetCardItem;
        UIScrollView _bottomSv;
        UIGrid _scrollViewGrid;
        private void GenAwake()
        {
            _perfabMount = base.transform.GetComponent<PrefabMount>();
            _newMysterySetCardItem = _perfabMount.GetGameObject("NewMysterySetCardItem");
            _bottomSv = base.transform.Find("Bottom/Scroll View").GetComponent<UIScrollView>();
            _scrollViewGrid = base.transform.Find("Bottom/Scroll View/Grid").GetComponent<UIGrid>();
        }
        #endregion
        public override void Awake()
        {
            maskClickClose = false;

            GenAwake();
            _cardPoint = transform.Find("_cardPoint").GetComponent<UILabel>();

            normalGroup = transform.Find("_nomalBtnGroup");
            breakGroup = transform.Find("_breakBtnGroup");
            _cancelBtn = transform.Find("_breakBtnGroup/Grid/_cancelBtn").gameObject;
            _confirmlBtn = transform.Find("_breakBtnGroup/Grid/_confirmBtn").gameObject;
            _breakBtn = transform.Find("_nomalBtnGroup/_breakBtn").gameObject;
            _getCardlBtn = transform.Find("_nomalBtnGroup/_getBtn").gameObject;
            // The loop scroll view is attached to the bottom scroll view and laid out in rows. It
            // takes the cell size and items per line from the existing grid and uses the mounted
            // NewMysterySetCardItem prefab for each entry.
            _cardSv = _bottomSv.transform.AddComponent<HotfixCurrencyLoopScrollView>();


            _cardSv.ConfigScrollView(_newMysterySetCardItem, ArrangeDirection.Row, _scrollViewGrid.cellWidth, _scrollViewGrid.cellHeight,0f, _scrollViewGrid.maxPerLine);
            


        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Both controllers get their panel here so that clicks work in either mode after any
            // later switch.
            breaker.panel = this;
            setter.panel = this;
            // A null argument opens the panel in set mode.
            if (obj==null)
            {
                _controller = setter;
            }
            RefreshAll();
        }
        public void RefreshAll()
        {
            // Exactly one button group is visible, matching the current controller by reference.
            breakGroup.gameObject.SetActive(_controller==breaker);
            normalGroup.gameObject.SetActive(_controller==setter);
            _cardPoint.text = TextUtil.ShowGetNum(NewMysteryAppendManager.Data.Point);


            selectCardInfo.Clear();
            List<NewMysteryCardInfo> all = NewMysteryAppendManager.Data.selfCards;
            for(int i=0;i<all.Count;i++)
            {
                NewMysterCardSelectInfo info = new NewMysterCardSelectInfo();
                info.source = all[i];
                // Selection state is read fresh from the manager's in-use list each time, and all
                // break marks are cleared.
                info.isSelect = NewMysteryAppendManager.Data.Cards.Contains(info.source.uid);
                info.isSelectToBreak = false;
                selectCardInfo.Add(info);
            }
            // Sorting happens before RefreshList, so the scroll items are created in sorted order.
            selectCardInfo.Sort(SortCard);


            // The empty label is optional. It is looked up on every refresh and shown only when
            // the player owns no cards.
            Transform _emptyLabel=transform.Find("Bottom/_emptyLabel");
            if(_emptyLabel!=null)
            {
                _emptyLabel.gameObject.SetActive(selectCardInfo.Count == 0);
            }

            RefreshList();
            RefreshBtnState();
        }
        /// <summary>
        /// Order: cards in use come first, then higher rarity, then lower definition id. For
        /// example, two unselected cards with rarity 2 and id 5, and rarity 1 and id 3, sort the
        /// rarity-2 card first. At equal rarity the lower id comes first. The result is 0 only for
        /// cards with the same definition and the same selection state.
        /// </summary>
        private int SortCard(NewMysterCardSelectInfo x,NewMysterCardSelectInfo y)
        {
            if(x.isSelect && !y.isSelect)
            {
                return -1;
            }
            if(!x.isSelect && y.isSelect)
            {
                return 1;
            }

            NewMysteryAppendCardDefintion xc=NewMysteryAppendDefined.GetInstance().GetCard(x.source.id);
            NewMysteryAppendCardDefintion yc=NewMysteryAppendDefined.GetInstance().GetCard(y.source.id);
            if(xc.rarity>yc.rarity)
            {
                return -1;
            }
            if(xc.rarity<yc.rarity)
            {
                return 1;
            }
            if(xc.id<yc.id)
            {
                return -1;
            }
            if(xc.id>yc.id)
            {
                return 1;
            }
            return 0;
        }
        private void RefreshList()
        {
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            foreach (NewMysterCardSelectInfo card in selectCardInfo)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                // The keys "info" and "clickCallback" are the ones NewMysterySetCardItem.Init
                // reads back.
                info.hotfixExtendedDict["info"] = card;
                // The delegate is stored with the exact type Action<NewMysterCardSelectInfo> so
                // that the item's as-cast recovers it.
                Action<NewMysterCardSelectInfo> callback = OnClickCard;
                info.hotfixExtendedDict["clickCallback"] = callback;
                infos.Add(info);
            }
            _cardSv.Init(infos);
        }
        /// <summary>
        /// Walks the scroll view's item rows and calls RefreshUI on each active item. This is
        /// enough after a flag change because items read the shared info objects, so no new Init is
        /// needed. The cast assumes every item panel is a NewMysterySetCardItem.
        /// </summary>
        public void OnlyRefreshItems()
        {
            var ll = _cardSv.itemsList;
            if (ll != null)
            {
                foreach (var cList in ll)
                {
                    if (cList != null)
                    {
                        foreach (var c in cList)
                        {
                            if (c != null && c.gameObject.activeInHierarchy)
                            {
                                (c.panel as NewMysterySetCardItem).RefreshUI();
                            }
                        }
                    }
                }
            }
        }

        public int GetBreakCount()
        {
            int count = 0;
            foreach (NewMysterCardSelectInfo card in selectCardInfo)
            {
                if (card.isSelectToBreak )
                {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// The confirm button is grayed while no card is marked for breaking.
        /// </summary>
        public void RefreshBtnState()
        {
            UIWidget btn=_confirmlBtn.GetComponent<UIWidget>();
            if(btn!=null)
            {
                btn?.SetGray(this.GetBreakCount() == 0);
            }
           
        }
        public override void OnClose(GameObject button = null)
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
            // Each subscription here is paired with a removal in OnDisable, so handlers never
            // stack across repeated enables.
            UIEventListener.Get(_cancelBtn).onClick += OnClickCancelBreak;
            UIEventListener.Get(_confirmlBtn).onClick += OnClickConfirmBreak;
            UIEventListener.Get(_breakBtn).onClick += OnClickSwithBreak;
            UIEventListener.Get(_getCardlBtn).onClick += OnClickGetCardlBreak;
            NewMysteryAppendManager.OnBreakCard += OnBreakCard;
            NewMysteryAppendManager.OnGetCard += OnGetCard;
            NewMysteryAppendManager.OnRefreshCard += OnRefreshCard;

        }
        public override void OnDisable()
        {
            UIEventListener.Get(_cancelBtn).onClick -= OnClickCancelBreak;
            UIEventListener.Get(_confirmlBtn).onClick -= OnClickConfirmBreak; 
            UIEventListener.Get(_breakBtn).onClick -= OnClickSwithBreak;
            UIEventListener.Get(_getCardlBtn).onClick -= OnClickGetCardlBreak;
            NewMysteryAppendManager.OnBreakCard -= OnBreakCard;
            NewMysteryAppendManager.OnGetCard -= OnGetCard;
            NewMysteryAppendManager.OnRefreshCard -= OnRefreshCard;
        }

        private void OnRefreshCard()
        {
            // A card refresh event updates only the point label and leaves the list as it is.
            _cardPoint.text = TextUtil.ShowGetNum(NewMysteryAppendManager.Data.Point);
        }

        private void OnGetCard(uint obj)
        {
            _cardPoint.text = TextUtil.ShowGetNum(NewMysteryAppendManager.Data.Point);
            // Getting a card rebuilds the whole list so the new card appears in sorted position.
            RefreshAll();
        }

        private void OnBreakCard()
        {
            UIManager.ShowFloatTips(LangDefined.GetText("分解成功"), 1);
            // After a successful break the panel returns to set mode and rebuilds, which also
            // clears the break marks.
            _controller = setter;
            RefreshAll();
        }

        private void OnClickGetCardlBreak(GameObject go)
        {
            if (NewMysteryAppendManager.CanSettingCard(true))
            {
                UIManager.ShowModule(HotfixUIModuleName.NewMysteryGetCardPanel);
            }
        }
        private void OnClickSwithBreak(GameObject go)
        {
            // Break mode can only be entered while the manager allows card settings to be edited.
            if (NewMysteryAppendManager.CanSettingCard(true))
            {
                _controller = breaker;
                RefreshAll();
            }
        }
        private void OnClickConfirmBreak(GameObject go)
        {
            if (GetBreakCount() > 0)
            {
                // Sums the decompose value of every marked card for the confirm text. For example,
                // two marked cards worth 10 and 25 give 35. The uid list is captured now, and
                // BreakCard runs only on confirm. Cancelling the alert does nothing, so the marks
                // remain.
                int getCardPoint = 0;
                List<uint> cards = new List<uint>();
                foreach (NewMysterCardSelectInfo card in selectCardInfo)
                {
                    if (card.isSelectToBreak)
                    {
                        NewMysteryAppendCardDefintion cDef=NewMysteryAppendDefined.GetInstance().GetCard(card.source.id);
                        getCardPoint += (int)cDef.decompose;
                        cards.Add(card.source.uid);
                    }
                }
                UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("分解后可获得 卡牌点数x{0} 是否分解？"), getCardPoint), (object o) =>
                {
                    NewMysteryAppendManager.BreakCard(cards);
                }, (object o) => {});
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请选择需要分解的卡片"), 1);
            }
        }
        private void OnClickCancelBreak(GameObject go)
        {
            // Cancelling break mode returns to set mode and rebuilds, discarding all marks.
            _controller = setter;
            RefreshAll();
        }

        private void OnClickCard(NewMysterCardSelectInfo card)
        {
            // Delegates to whichever controller is current at click time, so a mode switch takes
            // effect without rebuilding the item callbacks.
            _controller.ClickCard(card);
        }

    }
}

/*
 * Card shop panel. It shows the current points, the refresh cost and the shop's cards in a loop
 * scroll of NewMysteryGetCardItem. Init fills the labels and builds the list. It plays the entry
 * animation only when the view controller flag is set, and then clears the flag. The refresh
 * button checks points against HotProjectDefined.newMysteryAppend_refreshCard and calls the
 * manager's RefreshCard. OnRefreshCard rebuilds the list with animation. OnGetCard only updates
 * points, because the card rows redraw themselves through their own handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class NewMysteryGetCardPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// The initial value is replaced in Awake by the component added to the bottom scroll view,
        /// and the list only uses that one.
        /// </summary>
        HotfixCurrencyLoopScrollView _cardSv = new HotfixCurrencyLoopScrollView();
        UILabel _pointLabel;
        private PrefabMount _perfabMount;
        private GameObject _newMysteryGetCardItem;
        private UIScrollView _bottomSv;
        private UIGrid _scrollViewGrid;
        private UILabel _refreshCostLabel;
        private GameObject _refreshBtn;
        private void GenAwake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _newMysteryGetCardItem = _perfabMount.GetGameObject("NewMysteryGetCardItem");
            _bottomSv = transform.Find("Bottom/Scroll View").GetComponent<UIScrollView>();
            _scrollViewGrid = transform.Find("Bottom/Scroll View/Grid").GetComponent<UIGrid>();
            _refreshCostLabel = transform.Find("_refreshCostLabel").GetComponent<UILabel>();
            _refreshBtn = transform.Find("_refreshBtn").gameObject;
        }

        public override void Awake()
        {
            this.maskClickClose = false;
            GenAwake();
            _cardSv = _bottomSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            // maxPerLine is passed so the loop view keeps the grid's column count along with its
            // cell size.
            _cardSv.ConfigScrollView(_newMysteryGetCardItem, ArrangeDirection.VERTICAL, _scrollViewGrid.cellWidth, _scrollViewGrid.cellHeight, 0,_scrollViewGrid.maxPerLine);

            _pointLabel = transform.Find("_cardPoint").GetComponent<UILabel>();
        }
       
        public override void Init(object obj = null, bool isResume = false)
        {
            _refreshCostLabel.text = HotProjectDefined.newMysteryAppend_refreshCard.ToString();
            RefreshPoint();
            // The flag is consumed here, so only the first Init after it is set builds the list
            // with animation.
            if (NewMysteryAppendManager.newMysteryAppendViewController.isNeedPlayRefreshCard == true)
            {
                RefreshList(true);
                NewMysteryAppendManager.newMysteryAppendViewController.isNeedPlayRefreshCard = false;
            }
            else
            {
                RefreshList(false);
            }
        }

        /// <summary>
        /// Both the point label and the refresh button's grey state depend on Data.Point, so they
        /// are always updated together.
        /// </summary>
        private void RefreshPoint()
        {
            _pointLabel.text = NewMysteryAppendManager.Data.Point.ToString();
            UIWidget wd = _refreshBtn.GetComponent<UIWidget>();
            if (wd != null)
            {
                wd.SetGray(!CanRefresh(false));
            }
        }
        /// <summary>
        /// Each cardShop entry is wrapped under the "info" key, which is where
        /// NewMysteryGetCardItem.Init reads it.
        /// </summary>
        private void RefreshList(bool isShowAnim = false)
        {
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < NewMysteryAppendManager.Data.cardShop.Count; i++)
            {
                NewMysteryCardInfo card = NewMysteryAppendManager.Data.cardShop[i];
                HotfixCurrencyLoopBaseInfo data= new HotfixCurrencyLoopBaseInfo();
                data.hotfixExtendedDict = new Dictionary<string, object>();
                data.hotfixExtendedDict["info"] = card;
                infos.Add(data);
            }
            if (isShowAnim == false)
            {
                // isShowAnim is forwarded as the third Init argument; the list is rebuilt from
                // cardShop in both cases.
                _cardSv.Init(infos,-1,false);
            }
            else
            {
                _cardSv.Init(infos,-1,true);
            }
  
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }
        /// <summary>
        /// Equal points are enough, e.g. with 50 points and a refresh cost of 50 this returns true.
        /// A tip appears only when showTips is set and the points are short.
        /// </summary>
        public bool CanRefresh(bool showTips = false)
        {
            if (NewMysteryAppendManager.Data.Point>= HotProjectDefined.newMysteryAppend_refreshCard)
            {
                return true;
            }
            if (showTips == true)
            {

                UIManager.ShowFloatTips(string.Format( LangDefined.GetText("{0}不足"),LangDefined.GetText(NewMysteryAppendManager.PointName)),1f);
            }
            return false;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_refreshBtn).onClick += OnClickRefreshCard;
            NewMysteryAppendManager.OnRefreshCard += OnRefreshCard;
            NewMysteryAppendManager.OnGetCard += OnGetCard;
        }

        private void OnRefreshCard()
        {
            // Points are redrawn before the list, since a refresh changes both the point total and
            // the shop contents.
            RefreshPoint();
           RefreshList(true);
        }
        private void OnGetCard(uint uid)
        {
            // Only the points and the refresh greying change here, and each card row handles
            // OnGetCard itself.
            RefreshPoint();
            
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_refreshBtn).onClick -= OnClickRefreshCard;
            NewMysteryAppendManager.OnRefreshCard -= OnRefreshCard;
            NewMysteryAppendManager.OnGetCard -= OnGetCard;
        }

      

        public override void Start()
        {
        }
        void OnClickRefreshCard(GameObject go)
        {
            // Stops with a tip when points are short, so RefreshCard is only requested when the
            // player can pay.
            if (CanRefresh(true)==false)
            {
                return;
            }
            NewMysteryAppendManager.RefreshCard();
        }
    }
}

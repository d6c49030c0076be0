/*
 * Loop-scroll item for one card in the shop. It shows the card, its price, a get button and an
 * owned flag. Init stores the NewMysteryCardInfo found under "info". RefreshUI draws the card,
 * greys the button when points are below the price and shows either the button or the owned flag.
 * A click checks CanGet with tips and asks the manager for the card by uid. The manager's
 * OnGetCard event then redraws every enabled item. PlayStartTween staggers the two entry tweens by
 * the item's data index.
 */
using System.Collections.Generic; 
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public  class NewMysteryGetCardItem : IGameHotFixLoopItemInterface
    {
        
        NewMysteryCardShowBase _cardShow;
        UnityEngine.GameObject _getBtn;
        UnityEngine.GameObject _hasFlag;
        UILabel _costLabel;
        /// <summary>
        /// Duration, in seconds, of each entry tween.
        /// </summary>
        public static float rollTime = 1;
        /// <summary>
        /// Extra delay per data index, e.g. the item at dataIndex 3 starts after 0.6 seconds.
        /// </summary>
        public static float stepTime = 0.2f;
        
        private UnityEngine.Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }
       

        public override void Awake()
        {
            _cardShow = new NewMysteryCardShowBase();
            _cardShow.Init(transform.Find("BaseCard"));
            _costLabel = transform.Find("BaseCard/_costLabel").GetComponent<UILabel>();
            _getBtn = transform.Find("_GetBtn").gameObject;
            _hasFlag = transform.Find("_gettedFlag").gameObject;
            // The tweens list is filled here, once per item, with the card background and then the
            // card.
            tweens.Add(transform.Find("CardBg").GetComponent<UITweener>()); 
            tweens.Add(transform.Find("BaseCard").GetComponent<UITweener>()); 
        }
        
        public List<UITweener> tweens = new List<UITweener>();
        public NewMysteryCardInfo Info;
        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo hotfixitemInfo = obj as HotfixCurrencyLoopBaseInfo;
            this.Info = hotfixitemInfo.hotfixExtendedDict["info"] as NewMysteryCardInfo;
        }
        /// <summary>
        /// Returns false when no card definition exists, without a tip, and true when the points
        /// are at least the price, so equal points are enough. A tip appears only when showTips is
        /// set and the points are short.
        /// </summary>
        public static bool CanGet(uint id,bool showTips= false)
        {
            NewMysteryAppendCardDefintion cardDef = NewMysteryAppendDefined.GetInstance().GetCard(id);

            if (cardDef == null)
            {
                return false;
            }
            if (NewMysteryAppendManager.Data.Point >= cardDef.price)
            {
                return true;
            }
            if (showTips == true)
            {

                UIManager.ShowFloatTips(string.Format( LangDefined.GetText("{0}不足"),LangDefined.GetText(NewMysteryAppendManager.PointName)),1f);
            }
            return false;
        }
        public override void RefreshUI()
        {
            if (Info != null)
            {
                NewMysteryAppendCardDefintion cardDef = NewMysteryAppendDefined.GetInstance().GetCard(Info.id);
                _cardShow.ShowCard(Info.id);

                _costLabel.text = TextUtil.ShowCostNum(cardDef.price);
                UIWidget wd = _getBtn.GetComponent<UIWidget>();
                if (wd != null)
                {
                    // The button is greyed by affordability alone, with no tip, and it can still
                    // be clicked; the click path repeats the check with tips.
                    wd.SetGray(!CanGet(Info.id,false));
                }
                // The get button and the owned flag are always opposite, so an owned card has no
                // button.
                _getBtn.gameObject.SetActive(!Info.hasGet);
                _hasFlag.gameObject.SetActive(Info.hasGet);
                foreach (var item in tweens)
                {
                    // Jumping the tweens to their end keeps reused or redrawn items from staying
                    // at the start pose when no entry animation is played.
                    item.ResetToEnd();
                }
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        { 
            foreach (var item in tweens)
            {
                // The delay grows with dataIndex, e.g. rows 0, 1 and 2 start at 0, 0.2 and 0.4
                // seconds, and each tween runs for rollTime.
                item.delay = this.dataIndex * stepTime;
                item.duration = rollTime;
                // Resetting to the start first makes each play begin from the first frame, even if
                // the tween had already finished.
                item.ResetToStart();
                item.PlayForward();

            }
        }

        public override void Start()
        {
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_getBtn).onClick += OnClickGetCard;
            NewMysteryAppendManager.OnRefreshCard += OnRefreshCard;
            NewMysteryAppendManager.OnGetCard += OnGetCard;
        }

       

        public override void OnDisable()
        {
            NewMysteryAppendManager.OnGetCard -= OnGetCard;
            NewMysteryAppendManager.OnRefreshCard -= OnRefreshCard;
            UIEventListener.Get(_getBtn).onClick -= OnClickGetCard;
        }

        public void OnClickGetCard(UnityEngine.GameObject go)
        {
            if (Info != null)
            {
                if (CanGet(Info.id, true) == true)
                {
                    // The shop entry's uid is sent, while id only selects the card definition used
                    // for price checks.
                    NewMysteryAppendManager.GetCard(Info.uid);

                }
            }
        }

        private void OnRefreshCard()
        {
            
        }
        private void OnGetCard(uint uid)
        {
            // A card taken in any row also redraws this one, which updates its greying for the new
            // point total.
            RefreshUI();
            
        }
    }
}

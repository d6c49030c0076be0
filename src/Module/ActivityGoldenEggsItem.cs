/*
 * Shows one numbered card of the golden-eggs activity, with either a collected marker or an
 * uncollected model visible. Init takes the collected flag from the caller. RefreshGet recomputes
 * it from goldenEggsInfo.cardList, so Init must run first.
 */
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityGoldenEggsItem : IGameHotFixItemInterface
    {
        public int cardId;
        public bool isGet;
        private UILabel _numLabel;
        private GameObject _model;
        private GameObject _get;
        public ActivityGoldenEggsInfo goldenEggsInfo;

        public override void Awake()
        {
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _get = transform.Find("Get").gameObject;
            _model = transform.Find("Model").gameObject;        
        }

        public void Init(ActivityGoldenEggsInfo goldenEggsInfo,int cardId,bool isGet)
        {
            this.goldenEggsInfo = goldenEggsInfo;
            this.cardId = cardId;
            this.isGet = isGet;
            RefreshUI();
        }

        public void RefreshGet()
        {
            // The card counts as collected when its id appears in the card list. For example,
            // cardId 3 with cardList {1, 3} gives IndexOf 1, so isGet becomes true.
            isGet = goldenEggsInfo.cardList.IndexOf(cardId) != -1;
            RefreshUI();
        }

        private void RefreshUI()
        {
            _numLabel.text = cardId.ToString();
            // Exactly one of the Get and Model children is active, so the card never shows both
            // states at once.
            if (isGet)
            {
                _get.SetActive(true);
                _model.SetActive(false);
            }
            else
            {
                _get.SetActive(false);
                _model.SetActive(true);
            }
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

        public override void Start()
        {
            
        }
    }
}

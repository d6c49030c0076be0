// Stand-in for the client's UI component PayRewardsItem: kept to what the hot-fix uses.
// Left empty: OnItemClick (click handler), ShowIcon (drawing).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PayRewardsItem : MonoBehaviour
    {
        public PayRewardsItemInfo Info;

        // Shows its offer: the award it gives and its icon.
        public void RefreshUI()
        {
            SetAwardInfo(AwardDefined.GetInstance().GetAwardDefinition(Info.definition.awardId));
            ShowIcon();
        }

        public void OnItemClick(GameObject go)
        {
        }

        private void SetAwardInfo(AwardDefinition def)
        {
            _awardDef = def;
        }

        private void ShowIcon()
        {
        }

        // On iOS the subscription awards (818, 820) first show the store's renewal notice, as src's SubscribeCardPanel does.
        private bool NeedToShowSubscripeWindow(uint id)
        {
            return Application.platform == RuntimePlatform.IPhonePlayer && (id == 818 || id == 820);
        }

        private AwardDefinition _awardDef;

        private UILabel _expNumLabel;

        private UILabel _expireLabel;

        private GameObject _firstIcon;

        private IconLoad _mainIcon;

        private GameObject _pjrchaseObj;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _expNumLabel = transform.Find("expNumLabel").GetComponent<UILabel>();
            _expireLabel = transform.Find("expireLabel").GetComponent<UILabel>();
            _firstIcon = transform.Find("firstIcon").gameObject;
            _mainIcon = transform.Find("mainIcon").GetComponent<IconLoad>();
            _pjrchaseObj = transform.Find("pjrchaseObj").gameObject;
        }
    }
}

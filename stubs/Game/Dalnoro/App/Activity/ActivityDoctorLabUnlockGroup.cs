// Stand-in for the client's UI component ActivityDoctorLabUnlockGroup: kept to what the hot-fix uses.
// Its buy buttons are its children NormalBuyButton and SuperBuyButton (the stand-in's own names: src names them nowhere). Left
// empty: Init, OnClickBuyNormal, OnClickBuySuper (src's patches replace them whole); OnActivityJoinResult (drawing: the client's
// refresh of the group after a buy; src's patch reads only the data Init kept).
using System;
using System.Collections.Generic;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabUnlockGroup : MonoBehaviour
    {
        public virtual void Awake()
        {
            InitFields();
        }

        // The buy buttons and the join answers reach the group while it shows.
        public virtual void OnEnable()
        {
            UIEventListener.Get(_buyNormalBtn).onClick += OnClickBuyNormal;
            UIEventListener.Get(_buySuperBtn).onClick += OnClickBuySuper;
            ActivityManager.OnJoinActivityEvent += OnActivityJoinResult;
        }

        public virtual void OnDisable()
        {
            UIEventListener.Get(_buyNormalBtn).onClick -= OnClickBuyNormal;
            UIEventListener.Get(_buySuperBtn).onClick -= OnClickBuySuper;
            ActivityManager.OnJoinActivityEvent -= OnActivityJoinResult;
        }

        public virtual void Init(ActivityDoctorLabData data)
        {
        }

        public virtual void OnClickBuyNormal(GameObject go)
        {
        }

        public virtual void OnClickBuySuper(GameObject go)
        {
        }

        public virtual void OnActivityJoinResult(uint id, uint step, string type, int? param)
        {
        }

        public Action OnGoBackAction;

        private AwardPreviewList _awardSv;

        private object _curLevel;

        private ActivityDoctorLabData _data;

        private UILabel _disCountLabel;

        private bool _isBuySupper;

        private DateTime _lastClickTime;

        private UILabel _normalCostLabel;

        private UILabel _superCostLabel;

        private UILabel _superDesLabel;

        private UILabel _superOldCostLabel;

        private UILabel _superTitle;

        private GameObject _buyNormalBtn;

        private GameObject _buySuperBtn;

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _disCountLabel = transform.Find("disCountLabel").GetComponent<UILabel>();
            _normalCostLabel = transform.Find("normalCostLabel").GetComponent<UILabel>();
            _superCostLabel = transform.Find("superCostLabel").GetComponent<UILabel>();
            _superDesLabel = transform.Find("superDesLabel").GetComponent<UILabel>();
            _superOldCostLabel = transform.Find("superOldCostLabel").GetComponent<UILabel>();
            _superTitle = transform.Find("superTitle").GetComponent<UILabel>();
            _buyNormalBtn = ViewParts.Child(transform, "NormalBuyButton");
            _buySuperBtn = ViewParts.Child(transform, "SuperBuyButton");
        }
    }
}

// Stand-in for the client's UI component ActivityDoctorLabUnlockGroup: kept to what the hot-fix uses.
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

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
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

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _disCountLabel = transform.Find("disCountLabel").GetComponent<UILabel>();
            _normalCostLabel = transform.Find("normalCostLabel").GetComponent<UILabel>();
            _superCostLabel = transform.Find("superCostLabel").GetComponent<UILabel>();
            _superDesLabel = transform.Find("superDesLabel").GetComponent<UILabel>();
            _superOldCostLabel = transform.Find("superOldCostLabel").GetComponent<UILabel>();
            _superTitle = transform.Find("superTitle").GetComponent<UILabel>();
        }
    }
}

// Stand-in for the client's UI component ActivityLoginDayItem: kept to what the hot-fix uses.
// Left empty: SetButtonState (drawing; the hot-fix's patch replaces it).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityLoginDayItem : MonoBehaviour
    {
        public ActivityLoginDayInfo Info;

        private UILabel _desLabel;

        private UISprite _getButton;

        private GameObject _getedButton;

        private void SetButtonState()
        {
        }

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _desLabel = transform.Find("desLabel").GetComponent<UILabel>();
            _getButton = transform.Find("getButton").GetComponent<UISprite>();
            _getedButton = transform.Find("getedButton").gameObject;
        }
    }
}

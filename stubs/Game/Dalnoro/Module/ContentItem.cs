// Stand-in for the client's UI component ContentItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ContentItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public static string ICON_KEY;
        public BagInformationBoxInfo Info;

        private CommonIcon _icon;

        private UILabel _itemNameLabel;

        private UILabel _percentLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _icon = transform.Find("icon").GetComponent<CommonIcon>();
            _itemNameLabel = transform.Find("itemNameLabel").GetComponent<UILabel>();
            _percentLabel = transform.Find("percentLabel").GetComponent<UILabel>();
        }
    }
}

// Stand-in for the client's UI component BagInformationBoxItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BagInformationBoxItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public BagInformationBoxInfo Info;

        private UILabel _desLabel;

        private CommonIcon _icon;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _desLabel = transform.Find("desLabel").GetComponent<UILabel>();
            _icon = transform.Find("icon").GetComponent<CommonIcon>();
        }
    }
}

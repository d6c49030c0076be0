// Stand-in for the client's UI component DialogPanelItem: kept to what the hot-fix uses.
// Left empty: RefreshActiveState (which backgrounds show; src's patch replaces it).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro
{
    public class DialogPanelItem : MonoBehaviour
    {
        private GameObject _bg1;

        private GameObject _bg2;

        private GameObject _bg3;

        private UILabel _nameText;

        private GameObject _openingGroup;

        public virtual void Awake()
        {
            InitFields();
        }

        private void RefreshActiveState(uint frameType)
        {
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _bg1 = transform.Find("bg1").gameObject;
            _bg2 = transform.Find("bg2").gameObject;
            _bg3 = transform.Find("bg3").gameObject;
            _nameText = transform.Find("nameText").GetComponent<UILabel>();
            _openingGroup = transform.Find("openingGroup").gameObject;
        }
    }
}

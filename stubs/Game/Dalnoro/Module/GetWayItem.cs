// Stand-in for the client's UI component GetWayItem: kept to what the hot-fix uses; RefreshUI looks up where its source jumps to.
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GetWayItem : MonoBehaviour
    {
        public GetWayItemInfo Info;

        private GameObject _gotoBtn;

        private Dalnoro.Defined.PanelGoToDefinition _panelGoToDef;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _gotoBtn = transform.Find("gotoBtn").gameObject;
        }

        public void RefreshUI()
        {
            _panelGoToDef = PanelGoToDefined.GetInstance().GetDefinition(Info.definition.tran);
        }
    }
}

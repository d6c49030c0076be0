// Stand-in for the client's UI component BagInformationGet: kept to what the hot-fix uses.
// Left empty: Init (drawing of the rows of the item's ways to get it: src's patch only hides the rows past them and lays out).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BagInformationGet : MonoBehaviour
    {
        public virtual void Init(object obj)
        {
        }

        public GameObject GetBagWayItem;

        private UIGrid _grid;

        private List<GetBagWayItem> _itemList;

        private List<SourceDataDefinition> _sourceList;

        private UIScrollView _sv;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _grid = transform.Find("grid").GetComponent<UIGrid>();
            _sv = transform.Find("sv").GetComponent<UIScrollView>();
        }
    }
}

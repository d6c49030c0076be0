/*
 * One group row in the pet illustrated book: a title taken from the group's first pet and a grid
 * of PetBookItem cells, one per pet definition. Cells are pooled in _hotFixList and reused across
 * Init calls. Extra cells are created from the PetBookItem prefab on the mount.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Utils;
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.Util;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Award;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class PetIllustratedBookItem : IGameHotFixItemInterface
    {
        private List<NewPetDefinition> _list;
        private UILabel _desLabel;
        private GameObject _petAwardBtn;
        private List<HotfixItem> _hotFixList;
        private GameObject _itemGo;
        private UIGrid _grid;

        public override void Awake()
        {
            _desLabel = transform.Find("TitileLabel").GetComponent<UILabel>();
            _petAwardBtn = transform.Find("RewardBtn").gameObject;
            _petAwardBtn.SetActive(false);
            _hotFixList = new List<HotfixItem>();
            _itemGo = transform.GetComponent<PrefabMount>().GetGameObject("PetBookItem");
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
        }

        public void Init(List<NewPetDefinition> list)
        {
            _list = list;
            // A null or empty list returns before the grid is touched, so cells from an earlier
            // call keep their state.
            if (_list == null || _list.Count <= 0)
            {
                return;
            }
            _desLabel.text = _list[0].cultivateDes;
            // Every cell is hidden, then only as many as the list has are shown again; a shorter
            // group leaves the extra pooled cells hidden.
            NGUITools.SetActiveChildren(_grid.gameObject, false);
            for (int i = 0; i < _list.Count; i++)
            {
                HotfixItem item = null;
                if (i >= _hotFixList.Count)
                {
                    // The local _itemGo is the new instance; this._itemGo is the prefab it is
                    // cloned from.
                    GameObject _itemGo = NGUITools.AddChild(_grid.gameObject, this._itemGo);
                    item = _itemGo.GetComponent<HotfixItem>();
                    if (item == null)
                    {
                        item = _itemGo.AddComponent<HotfixItem>();
                    }
                    item.InitWithHotfixName(typeof(PetBookItem).Name);
                    _hotFixList.Add(item);

                }
                else
                {
                    // A pooled cell at the same position is reused and re-initialised with the new
                    // definition.
                    item = _hotFixList[i];
                }
                item.gameObject.SetActive(true);
                (item.panel as PetBookItem).Init(_list[i]);
            }
            // Lays out the shown cells right away.
            _grid.Reposition();
        }

        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_petAwardBtn).onClick -= OnAwardClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_petAwardBtn).onClick += OnAwardClick;
        }

        private void OnAwardClick(GameObject go)
        {

        }

        public override void Start()
        {
        }

    }
}

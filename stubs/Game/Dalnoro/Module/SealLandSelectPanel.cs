// Stand-in for the client's SealLandSelectPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// A tab chosen selects its camp (tab index + 1); the fight click opens the seal land list of the selected camp.
// Init shows the fight and sweep times (RefreshTims). While enabled, its left, right and sweep-add buttons are wired (src's
// Awake replaces the client's whole and wires none).
// Left empty: RefreshTims, OnCloseBack (drawing the times and closing animation; src's patches read only prefab parts after
// them); InitTween (tab tweens on screen); OnLeftButton, OnRightButton, OnSweepAddClick (src's patches replace them whole);
// BaseAwake (no src job reaches it: src calls BasePanel's).
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class SealLandSelectPanel : BasePanel
    {
        private List<GeneCreateGroupItem> _itemList;
        private List<GeneCreateGroupData> _itemData;
        private Animator _animator;
        private AwardExchangeInfo _fightInfo;
        private TabBar _tabBar;
        private GameObject _fightButton;
        private byte _selectCamp;
        private PrefabMount _prefabMount;
        private UIDynamicLoader _uIDynamic;
        private GameObject _closeButton;
        private GameObject _helpButton;
        private UILabel _fightLabel;
        private UILabel _sweepLabel;
        private GameObject _fightAddButton;
        private GameObject _sweepAddButton;
        private ItemIconLoad _fightIcon;
        private ItemIconLoad _sweepIcon;
        private ItemSelector _lightSelector;
        private GameObject _move;
        private GameObject _rightButton;
        private GameObject _leftButton;
        private GameObject _shopButton;
        private SealLandPanel _sealLandPanel;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshTims();
        }

        public void OnEnable()
        {
            UIEventListener.Get(_leftButton).onClick += OnLeftButton;
            UIEventListener.Get(_rightButton).onClick += OnRightButton;
            UIEventListener.Get(_sweepAddButton).onClick += OnSweepAddClick;
        }

        public void OnCloseBack()
        {
        }

        public void OnDisable()
        {
            UIEventListener.Get(_leftButton).onClick -= OnLeftButton;
            UIEventListener.Get(_rightButton).onClick -= OnRightButton;
            UIEventListener.Get(_sweepAddButton).onClick -= OnSweepAddClick;
        }

        public void OnFightClick(GameObject go)
        {
            _sealLandPanel.gameObject.SetActive(true);
            _sealLandPanel._camp = _selectCamp;
            _sealLandPanel.RefreshUI();
        }

        public void OnLeftButton(GameObject go)
        {
        }

        public void OnRightButton(GameObject go)
        {
        }

        public void OnSelectChanged(int index)
        {
            _selectCamp = (byte)(index + 1);
        }

        public void OnSweepAddClick(GameObject go)
        {
        }

        public void RefreshTims()
        {
        }

        private void BaseAwake()
        {
        }

        private void InitTween(bool arg0)
        {
        }
    }
}

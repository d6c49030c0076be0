// Stand-in for the client's GeneCreateGroup: a UI part; its parts are filled on Awake and its patched methods have plain bodies.
// While shown, a tab picked on its tab bar reaches OnItemSelectClick and its left and right buttons OnLeftClick and
// OnRightClick, and its create and create-ten buttons ask for one or ten heroes of the picked tab's lab (tab 0 is lab type 1, as
// src's Init reads the labs): wired on OnEnable, as src's patch replaces the group's Awake whole and keeps OnEnable. The create
// buttons' handler names are the stand-in's own.
// Left empty: Init, OnItemSelectClick, OnRightClick, OnLeftClick (drawing, click handlers).
using System.Collections.Generic;
using Dalnoro.App.Gene;
using Dalnoro.App.UI;
using Dalnoro.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GeneCreateGroup : MonoBehaviour
    {
        private GameObject _textBtn;
        private GameObject _dropButton;
        private GameObject _createBtn;
        private GameObject _createTenBtn;
        private ItemIconLoad _icon;
        private ItemIconLoad _tenIcon;
        private UILabel _createLabel;
        private UILabel _createTenLabel;
        private TabBar _tabBar;
        private List<GeneCreateGroupItem> _itemList = new List<GeneCreateGroupItem>();
        private List<GeneCreateGroupData> _itemData = new List<GeneCreateGroupData>();
        private GameObject _leftBtn;
        private GameObject _rightRtn;
        private GameObject _move;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init()
        {
        }

        private void OnItemSelectClick(int index)
        {
        }

        private void OnRightClick(GameObject go)
        {
        }

        private void OnLeftClick(GameObject go)
        {
        }

        private void OnCreateClick(GameObject go)
        {
            GeneManager.ReqCreateHero((byte)(_tabBar.SelectIndex + 1), go == _createTenBtn ? 10 : 1);
        }

        private void OnEnable()
        {
            UIEventListener.Get(_createBtn).onClick += OnCreateClick;
            UIEventListener.Get(_createTenBtn).onClick += OnCreateClick;
            _tabBar.OnSelectChanged += OnItemSelectClick;
            UIEventListener.Get(_leftBtn).onClick += OnLeftClick;
            UIEventListener.Get(_rightRtn).onClick += OnRightClick;
        }

        private void OnDisable()
        {
            UIEventListener.Get(_createBtn).onClick -= OnCreateClick;
            UIEventListener.Get(_createTenBtn).onClick -= OnCreateClick;
            _tabBar.OnSelectChanged -= OnItemSelectClick;
            UIEventListener.Get(_leftBtn).onClick -= OnLeftClick;
            UIEventListener.Get(_rightRtn).onClick -= OnRightClick;
        }
    }
}

// Stand-in for the client's GeneCreateGroup: a UI part; its parts are filled on Awake and its patched methods have plain bodies.
// While shown, a tab picked on its tab bar reaches OnItemSelectClick and its left and right buttons OnLeftClick and
// OnRightClick: wired on OnEnable, as src's patch replaces the group's Awake whole and keeps OnEnable.
// Left empty: Init, OnItemSelectClick, OnRightClick, OnLeftClick (drawing, click handlers).
using System.Collections.Generic;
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

        private void OnEnable()
        {
            _tabBar.OnSelectChanged += OnItemSelectClick;
            UIEventListener.Get(_leftBtn).onClick += OnLeftClick;
            UIEventListener.Get(_rightRtn).onClick += OnRightClick;
        }

        private void OnDisable()
        {
            _tabBar.OnSelectChanged -= OnItemSelectClick;
            UIEventListener.Get(_leftBtn).onClick -= OnLeftClick;
            UIEventListener.Get(_rightRtn).onClick -= OnRightClick;
        }
    }
}

// Stand-in for the client's UseItemSelelctPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// A choice clicked becomes the chosen one.
// Left empty: Init (src's patch replaces it whole).
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro;
using UnityEngine;

namespace Dalnoro.Module
{
    public class UseItemSelelctPanel : BasePanel
    {
        private UILabel _titleLabel;
        private UIGrid _grid;
        private List<UseItemSelelctItem> _itemList;
        private BatchCounter _counter;
        private UISlider _slider;
        private int _viewCount;
        private UIScrollView _scrollView;
        private UseItemSelelctItem _selectItem;
        private ItemInfo _info;
        private ItemDefinition _itemDef;
        private int _max;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        private void OnItemClick(GameObject go)
        {
            if (_selectItem != null)
            {
                _selectItem.SetSelect(false);
            }
            _selectItem = go.GetComponent<UseItemSelelctItem>();
            _selectItem.SetSelect(true);
        }

        public GameObject UseItemSelelctItem;
    }
}

// Stand-in for the client's GuildMedalPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (src's patch replaces it whole).
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildMedalPanel : BasePanel
    {
        private uint _selectId;
        private List<GuildMedalItem> _itemList;
        private UIGrid _grid;
        private GuildMedalItem _lastItem;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        // The badge clicked becomes the one chosen (its place among the badges, from 1), shown instead of the last.
        public void OnItemClick(GameObject go)
        {
            GuildMedalItem item = go.GetComponent<GuildMedalItem>();
            if (item == null || !_itemList.Contains(item))
            {
                return;
            }
            if (_lastItem != null)
            {
                _lastItem.IsHide(true);
            }
            item.IsHide(false);
            _lastItem = item;
            _selectId = (uint)(_itemList.IndexOf(item) + 1);
        }

        public GameObject iconItem;
    }
}

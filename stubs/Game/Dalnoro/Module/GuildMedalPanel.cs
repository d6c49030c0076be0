// Stand-in for the client's GuildMedalPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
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

        public void OnItemClick(GameObject go)
        {
        }

        public GameObject iconItem;
    }
}

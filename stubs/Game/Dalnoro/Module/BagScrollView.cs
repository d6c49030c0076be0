// Stand-in for the client's BagScrollView: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BagScrollView : LoopScrollView<BagItem, ILoopItemInfo>
    {
        private List<BagItem> _lastGroupItems;

        private void Awake()
        {
            ViewParts.Fill(this);
        }
    }
}

// Stand-in for the client's CountenanceSelectPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies;
// opened, it shows its faces (OnShow).
// Left empty: OnShow (layout of the faces on screen).
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class CountenanceSelectPanel : BasePanel
    {
        private List<CountenanceSelectItem> _itemList;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            OnShow();
        }

        public void OnShow()
        {
        }
    }
}

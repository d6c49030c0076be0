// Stand-in for the client's HeroAttrUpPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshAttr (drawing).
using Dalnoro.App.UI;
using Qingame.Collections;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroAttrUpPanel : BasePanel
    {
        private bool _isPet;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private void RefreshAttr(DoubleTable doubleTable, string[] heroShow)
        {
        }
    }
}

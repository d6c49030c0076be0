// Stand-in for the client's HeroSelectPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroSelectPanel : BasePanel
    {
        private TabBar _tabBar;
        private HeroSelectPassData _data;
        private List<Dalnoro.Module.HeroSelectItemData> _selectList;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        private long GetSecectNum()
        {
            return default;
        }
    }
}

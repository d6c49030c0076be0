// Stand-in for the client's AttrGroupPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshUI (src's patch replaces it whole); BaseAwake (no src job reaches it: src calls BasePanel's BaseAwake).
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Qingame.Collections;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AttrGroupPanel : BaseAdaptiveMaskPanel
    {
        private List<UILabel> _attrNumList;
        private HeroInfo _heroInfo;
        private Qingame.Collections.DoubleTable _dataTable;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshUI()
        {
        }

        private void BaseAwake()
        {
        }
    }
}

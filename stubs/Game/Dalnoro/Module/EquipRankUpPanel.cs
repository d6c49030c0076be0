// Stand-in for the client's EquipRankUpPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnUpClick, Reset (src's patches replace them whole).
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class EquipRankUpPanel : BasePanel
    {
        private static bool _isClick;
        private List<Dalnoro.Module.EquipRankUpInfo> _costList;
        private Dalnoro.Defined.EquipDefinition _equipDef;
        private HeroInfo _heroInfo;
        private List<Dalnoro.Module.EquipRankUpCostItem> _iconList;
        private UILabel _expLabel;
        private UISlider _expBar;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnUpClick(GameObject go)
        {
        }

        public void Reset()
        {
        }
    }
}

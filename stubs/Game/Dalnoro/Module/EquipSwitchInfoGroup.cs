// Stand-in for the client's EquipSwitchInfoGroup: holds the fields the hot-fix reads.
// Left empty: RefreshUI (drawing).
using UnityEngine;
using System.Collections.Generic;
using Dalnoro;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class EquipSwitchInfoGroup : MonoBehaviour
    {
        public void RefreshUI()
        { }
        private EquipAttrGroup _equipAttrGroup;
        private EquipDefinition _equipDef;
        private HeroInfo _heroInfo;
        private CommonIcon _icon;
        private List<UIWidget> _wightList = new List<UIWidget>();
    }
}

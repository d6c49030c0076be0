// Stand-in for the client's EquipAttrGroup: an equipment's attribute rows, by kind.
// Left empty: SetLabelBg (the rows' alternating backgrounds: drawing).
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro
{
    public class EquipAttrGroup : MonoBehaviour
    {
        // A new row (name and value labels) under group, added to list.
        public void AddLabel(object group, object list)
        {
            Component parent = group as Component;
            GameObject go = (parent != null ? parent.gameObject : group as GameObject ?? gameObject).AddChild();
            EquipAttrLabel label = go.AddComponent<EquipAttrLabel>();
            label.label = go.AddChild<UILabel>();
            label.valueLabel = go.AddChild<UILabel>();
            ((List<EquipAttrLabel>)list).Add(label);
        }
        public List<EquipAttrLabel> baseList = new List<EquipAttrLabel>();
        public object campGroup;
        public List<EquipAttrLabel> campList = new List<EquipAttrLabel>();
        public int campNum;
        public List<EquipAttrLabel> proList = new List<EquipAttrLabel>();
        public void RefreshUIGrid()
        {
            foreach (UIGrid grid in GetComponentsInChildren<UIGrid>(true))
            {
                grid.Reposition();
            }
        }
        public void SetLabelBg(object list)
        { }
        // The colours are src's patch's to set.
        public void ShowAttrEquipInfo(EquipDefinition equipDef, HeroInfo heroInfo, long attrId)
        {
            EquipUtil.ShowEquipInfo(this, equipDef, heroInfo, (uint)attrId, Color.white, Color.white, Color.white, Color.white);
        }
        public EquipAttrLabel suitLabel;
        public List<EquipAttrLabel> suitList = new List<EquipAttrLabel>();
        public int suitNum;
    }
}

// Stand-in for the client's EquipAttrGroup: holds the fields the hot-fix reads.
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro
{
    public class EquipAttrGroup : MonoBehaviour
    {
        public void AddLabel(object p0, object p1)
        { }
        public List<EquipAttrLabel> baseList = new List<EquipAttrLabel>();
        public object campGroup;
        public List<EquipAttrLabel> campList = new List<EquipAttrLabel>();
        public int campNum;
        public List<EquipAttrLabel> proList = new List<EquipAttrLabel>();
        public void RefreshUIGrid()
        { }
        public void SetLabelBg(object p0)
        { }
        public void ShowAttrEquipInfo(EquipDefinition p0, HeroInfo p1, long p2)
        { }
        public EquipAttrLabel suitLabel;
        public List<EquipAttrLabel> suitList = new List<EquipAttrLabel>();
        public int suitNum;
    }
}

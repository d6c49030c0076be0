// Stand-in for the client's attribute builder: a unit's fixed attributes, gathered step by step (the hot-fix fills the steps):
// the unit's equipment (its pieces, then their gems, sets and artifacts), its friendship and its open skills.
// Left empty: AddEquipAttribute, AddEquipAdditionalAttr (src's patches replace them whole); AddFriendShipAttr,
// AddAllOpenSkillAttr, AddSkillAttr (the client's attribute formulas, like UnitCalculateUtil's, are not here: its friendship and
// skill attribute data has no stand-in table, SkillDefinition carries no attributes).
using System.Collections.Generic;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Qingame.Collections;

namespace Dalnoro.App.Property
{
    public static class UnitAttributeUtil
    {
        // Added values per attribute, summed as they are parsed.
        private static Dictionary<AttributeDefinition, double> _incTotalMap = new Dictionary<AttributeDefinition, double>();

        public static DoubleTable CreateFixedAttribute(UnitParam unitParam)
        {
            DoubleTable fixedAttr = new DoubleTable();
            SetFixedAttribute(fixedAttr, unitParam);
            return fixedAttr;
        }

        // The client's own attribute tables are not here, so each step adds nothing by itself.
        private static void SetFixedAttribute(DoubleTable fixedAttr, UnitParam unitParam, bool isFight = false)
        {
            AddEquipAttribute(fixedAttr, unitParam.equipList);
            AddEquipAdditionalAttr(fixedAttr, unitParam.unitDef, unitParam.equipList, isFight);
            AddFriendShipAttr(fixedAttr, unitParam);
            AddAllOpenSkillAttr(fixedAttr, unitParam, isFight);
        }

        public static void AddEquipAttribute(DoubleTable fixedAttr, List<EquipInfo> equipList)
        {
        }

        private static void AddEquipAdditionalAttr(DoubleTable fixedAttr, UnitDefinition unitDef, List<EquipInfo> equipList, bool isFight)
        {
        }

        private static void AddFriendShipAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
        }

        private static void ParseAddAttributeValue(DoubleTable fixedAttr, AttributeDefinition attrDef, double value)
        {
            if (attrDef == null)
            {
                return;
            }
            double total;
            _incTotalMap.TryGetValue(attrDef, out total);
            _incTotalMap[attrDef] = total + value;
        }

        // The increase attributes (those with a base type) take their totals as parsed.
        private static void CalculateIncTotalAttribute(DoubleTable table)
        {
            foreach (KeyValuePair<AttributeDefinition, double> pair in _incTotalMap)
            {
                if (!string.IsNullOrEmpty(pair.Key.baseType))
                {
                    table.SetValue(pair.Key.type, pair.Value);
                }
            }
        }

        private static void AddSkillAttr(DoubleTable fixedAttr, object skillDef)
        {
        }

        private static void AddAllOpenSkillAttr(DoubleTable fixedAttr, UnitParam unitParam, bool isFight)
        {
        }
    }
}

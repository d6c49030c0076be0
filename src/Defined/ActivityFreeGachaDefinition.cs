/*
 * Parses a free-gacha sub-activity whose only specific field is gachaType, read as a byte after
 * PhaseChildCommonXml fills the shared fields.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityFreeGachaDefinition : BaseChildActivityDefinition
    {
        public byte gachaType;

        public override int[] GetLimit()
        {
            // Returns a new {0, 0} array on each call rather than the shared _limitParams, so
            // changing the result affects nothing else.
            return new int[2];
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public static ActivityFreeGachaDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityFreeGachaDefinition definition = new ActivityFreeGachaDefinition();
            ActivityDefined.GetInstance().PhaseChildCommonXml(definition, bS2Info, node);
            string extend;
            bS2Info.TryGetValue(node, "gachaType", out extend);
            definition.gachaType = extend.ToByte();
            return definition;
        }
    }
}

/*
 * Parses a crazy-gacha sub-activity. PhaseChildCommonXml fills the shared child fields first, and
 * each specific key then falls back to 0 when TryGetValue reports it missing. OldType and NewType
 * are static bytes holding 1 and 2. GetLimit reports {1, 1}.
 */
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class ActivityCrazyGachaDefinition : BaseChildActivityDefinition
    {
        public static byte OldType = 1;
        public static byte NewType = 2;
        public uint group;
        public int day;
        public int times;
        public uint relationId;
        public uint relationSubId;
        public byte type;

        public string buttonDes;

        public override int[] GetLimit()
        {
            _limitParams[1] = 1;
            _limitParams[0] = 1;

            return _limitParams;
        }

        public override bool IsHaveAward(byte type, uint id)
        {
            return false;
        }

        public static ActivityCrazyGachaDefinition Create(BS2Info bS2Info, int[] node)
        {
            ActivityCrazyGachaDefinition result = new ActivityCrazyGachaDefinition();
            string value = null;
            ActivityDefined.GetInstance().PhaseChildCommonXml(result, bS2Info, node);
            result.group = !bS2Info.TryGetValue(node, "group", out value) ? 0 : value.ToUInt32();
            result.day = !bS2Info.TryGetValue(node, "day", out value) ? 0 : value.ToInt32();
            // totalTimes is parsed with ToByte, so times only ever holds 0 to 255 even though the
            // field is an int.
            result.times = !bS2Info.TryGetValue(node, "totalTimes", out value) ? 0 : value.ToByte();
            result.relationId = !bS2Info.TryGetValue(node, "relationId", out value) ? 0 : value.ToUInt32();
            result.relationSubId = !bS2Info.TryGetValue(node, "relationSubId", out value) ? 0 : value.ToUInt32();
            result.type = !bS2Info.TryGetValue(node, "type", out value) ? (byte)0 : value.ToByte();
            // The result of this lookup is ignored, and whatever was written to value is passed to
            // LangDefined.GetText.
            bS2Info.TryGetValue(node, "buttonDes", out value);
            result.buttonDes = LangDefined.GetText(value);

            return result;
        }
    }
}

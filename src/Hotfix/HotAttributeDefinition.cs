/*
 * Copies the des and sortId fields of an attribute's config node into its passHotData. A key whose
 * read value is null or empty is not written, so any entry already stored under it stays.
 */
using Qingame.Utils;
using Dalnoro.App.Unit;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(AttributeDefinition))]
    class HotAttributeDefinition
    {
        [ReplaceFunction]
        static void ParseExtend(AttributeDefinition def, BS2Info bS2Info, int[] node)
        {
            string value;
            bS2Info.TryGetValue(node, "des", out value);
            // value is reused for both reads, so each check follows its own lookup.
            if (!string.IsNullOrEmpty(value))
                def.passHotData["des"] = value;
            bS2Info.TryGetValue(node, "sortId", out value);
            if (!string.IsNullOrEmpty(value))
                def.passHotData["sortId"] = value;
        }
    }
}

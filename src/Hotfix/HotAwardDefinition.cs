/*
 * Copies couponId and sourceAwardId from an award's config node into passHotData, where CouponId
 * and SourceAwardId read them.
 */
using Qingame.Utils;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(AwardDefinition))]
	internal class HotAwardDefinition
	{
		[ReplaceFunction]
		public static void ParseExtend(AwardDefinition def, BS2Info bS2Info, int[] node)
		{
			string value;
			bS2Info.TryGetValue(node, "couponId", out value);
			// The lookup result is not checked, so the key is written even when the node lacks the
			// field.
			def.passHotData["couponId"] = value;
			bS2Info.TryGetValue(node, "sourceAwardId", out value);
			def.passHotData["sourceAwardId"] = value;
        }
	}
}

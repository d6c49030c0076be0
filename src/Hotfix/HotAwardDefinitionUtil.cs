/*
 * Extension methods that read couponId and sourceAwardId back from an award's passHotData as
 * unsigned integers. Each returns 0 when the definition is null or the key is absent.
 */
using Qingame.Utils;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
	public static class HotAwardDefinitionUtil
    {
		public static uint CouponId(this AwardDefinition def)
		{
			if (def != null && def.passHotData.TryGetValue("couponId", out string value))
				return value.ToUInt32();
			return 0;
		}

		public static uint SourceAwardId(this AwardDefinition def)
		{
			if (def != null && def.passHotData.TryGetValue("sourceAwardId", out string value))
				return value.ToUInt32();
			return 0;
		}
	}
}

/*
 * Pairs an activity's runtime info with one shop definition for a reward entry.
 */
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
	/// <summary>
	/// 豪华超值礼包奖励子项数据
	/// </summary>
	 public class ActivityLuxuryGoodyBagRewardItemInfo
{ 
		public ActivityInfo activityInfo;

		public ActivityShopDefinition definion;
}
}

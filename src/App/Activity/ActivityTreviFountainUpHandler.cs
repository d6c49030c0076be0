/*
 * Looks up the fountain activity's child definitions, while every base-handler override does
 * nothing and InitGotJson reports false. GetDefinition fetches the TreviFountainUp activity and
 * returns the first child matching both type and grid. It returns null when the activity, its
 * definition or a match is absent.
 */
using Qingame.Sproto;
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.App.Activity
{
    /** 喷泉 */
    public class ActivityTreviFountainUpHandler : BaseActivityHandler
	{
		public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null) { }

		public override int GetNotifyType(ActivityDefinition info)
		{
			return 0;
		}

		public override bool InitGotJson(ActivityInfo info, string gotJson)
		{
			return false;
		}

		public override void Initialize(ActivityInfo activityInfo) { }

		public override void InitJson(ActivityInfo info, string json) { }

		public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside) { }

		public override void OnActivityPush(ActivityInfo info, SpRpcResult obj) { }

		public override void OnLoginOut() { }

		public override void OnlyRefresh(SpObject spobj, ActivityInfo info) { }

		public override void Reset() { }

		public ActivityInfo GetActivityInfo()
		{
			return ActivityManager.GetActivityInfoByteType(HotfixActivityType.TreviFountainUp, true);
		}

		public ActivityTreviFountainUpDefinition GetDefinition(TreviFountainType type, uint grid)
		{
			var info = GetActivityInfo();
			if (null != info && null != info.definition)
			{
				for (int i = 0; i < info.definition.childList.Count; i++)
				{
					var def = info.definition.childList[i] as ActivityTreviFountainUpDefinition;
					// Types are compared as bytes, so the definition's type and the
					// TreviFountainType value must share numeric values.
					if (null != def && 
						(byte)def.type == (byte)type && 
						def.grid == grid)
					{
						return def;
					}
				}
			}
			return null;
		}
	}
}

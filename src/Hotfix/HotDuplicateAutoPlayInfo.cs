/*
 * Adds a buy count to DuplicateAutoPlayInfo, stored as a string under BuyTimes in passHotData.
 * CreateFromProto runs the hooked factory and then copies BuyTimes from the proto, writing "0"
 * when the proto lacks it. GetBuyTimes and SetBuyTimes read and write that value, and Clear resets
 * it to 0 after the hooked clear. GetAllTime and GetFixAward first write the current VIP maximum
 * time into ProjectDefined's duplicateMaxTime, so the value is current when the hooked
 * calculations run.
 */
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(Dalnoro.App.Duplicate.DuplicateAutoPlayInfo))]
	class HotDuplicateAutoPlayInfo
	{
		static wxb.Hotfix __Hotfix_CreateFromProto;
		static wxb.Hotfix __Hotfix_Clear;
		static wxb.Hotfix __Hotfix_GetAllTime;
		static wxb.Hotfix __Hotfix_GetFixAward;

		[wxb.ReplaceFunction]
		public static DuplicateAutoPlayInfo CreateFromProto(SpObject result, DuplicateAutoPlayInfo info)
		{
			// The hook is invoked with null as its first argument, and its result is cast
			// directly, so it must be a DuplicateAutoPlayInfo.
			DuplicateAutoPlayInfo _info =  (DuplicateAutoPlayInfo)__Hotfix_CreateFromProto.Invoke(null, result, info);
			if (result["BuyTimes"] != null)
			{
				int _buyTime = result["BuyTimes"].AsInt();
				_info.passHotData["BuyTimes"] = _buyTime.ToString();
			}
			else
			{
				_info.passHotData["BuyTimes"] = "0";
			}

			return _info;
		}

		public static int GetBuyTimes(DuplicateAutoPlayInfo info)
		{
			string value;
			// A missing key reads as 0, the same value CreateFromProto writes when the proto lacks
			// BuyTimes.
			if(info.passHotData.TryGetValue("BuyTimes", out value))
			{
				return value.ToInt32();
			}
			else
			{
				return 0;
			}
		}

		public static void SetBuyTimes(DuplicateAutoPlayInfo info,int value)
		{
			info.passHotData["BuyTimes"] = value.ToString();
		}

		[wxb.ReplaceFunction]
		public static void Clear(DuplicateAutoPlayInfo info)
		{
			__Hotfix_Clear.Invoke(info);
			SetBuyTimes(info, 0);
		}

		[wxb.ReplaceFunction]
		public static long GetAllTime(DuplicateAutoPlayInfo info)
		{
			ProjectDefined.GetInstance().duplicateMaxTime = HotVIPDefinitionUtil.GetNowVipMaxTime();
			// The boxed result is unboxed to long, so the hooked method must return a long.
			return (long)__Hotfix_GetAllTime.Invoke(info);
		}

		[wxb.ReplaceFunction]
		public static List<DuplicateDropBoxInfo> GetFixAward(DuplicateAutoPlayInfo info)
		{
			ProjectDefined.GetInstance().duplicateMaxTime = HotVIPDefinitionUtil.GetNowVipMaxTime();
			return __Hotfix_GetFixAward.Invoke(info) as List<DuplicateDropBoxInfo>;
		}
	}
}

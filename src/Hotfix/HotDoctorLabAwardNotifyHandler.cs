/*
 * Returns 1 when the doctor activity has at least one claimable child reward, and 0 otherwise or
 * when the activity or its lab data is missing. Every increment is followed by a break, so the
 * result never exceeds 1. Children at or below the lab level are checked for sequence, group
 * extension, VIP level, an award not yet taken, non-empty items and actType. A child above the
 * level ends the scan under the meal rule below.
 */
using System.Collections.Generic;
using System;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.App.Activity;
using Dalnoro.App.Popup;
using Dalnoro.App.Notify;
using Dalnoro.App.Mail;
using Dalnoro.App.Scene;
using Dalnoro.Module;
using Dalnoro.App.Loader;
using Dalnoro.App.Item;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(DoctorLabAwardNotifyHandler))]
	class HotDoctorLabAwardNotifyHandler
	{
		[wxb.ReplaceFunction]
		public static int GetCount(DoctorLabAwardNotifyHandler handler)
		{
			ActivityInfo _info = ActivityManager.GetActivityInfoByteType("doctor", true);
			if (_info != null)
			{
				ActivityDoctorLabData _data = ActivityManager.activityDoctorLabHandler.GetDoctorLabData(_info.id);
				if (_data != null)
				{
					int _num = 0;
					List<BaseChildActivityDefinition> _list = _info.definition.childList;
					string sequenceStr = ActivityRewardShowUtil.GetSequence(_info).ToString();
					bool _isActivationGroup1 = HotActivityDoctorLabHandler.IsActivationGroup1(_info.id);

					for (int i = 0; i < _list.Count; i++)
					{
						// The result is used without a null check, so every child must be an
						// ActivityDoctorLabDefinition.
						ActivityDoctorLabDefinition _def = _list[i] as ActivityDoctorLabDefinition;
						if (_def.level <= _data.level)
						{
							if (!ActivityRewardShowUtil.IsEqualSequce(sequenceStr, _list[i].passHotData))
							{
								continue;
							}
							// The group value in the config is 1-based and the extension lookup is
							// 0-based, so group "1" maps to index 0.
							int group = _list[i].passHotData["group"].ToInt32() - 1;
                            ActivityDoctorLabSymDefinition labSymDefinition = HotActivityExtendDefined.GetDoctorLabExtendDef(_info.id, group);
							if (labSymDefinition == null)
							{
								continue;
							}

							if (UserManager.vipLevel < labSymDefinition.VipLvl)
							{
								continue;
							}
							if (ActivityManager.IsGetAwardOver(_info, _list[i]))
							{//这里判断一下是否存在可领取奖励
								continue;
							}
							if (_def.itemList.list.Count <= 0)
							{
								continue;
							}
							// actType picks the condition: 1 counts on its own, 2 needs a meal of
							// at least MEAL_NORMAL, and 3 needs group 1 to be activated. Any other
							// value never counts.
							if (_def.actType == 1)
							{
								_num++;
								break;
							}
							else if (_def.actType == 2 && _data.meal >= ActivityDoctorLabData.MEAL_NORMAL)
							{
								_num++;
								break;
							}
							else if (_def.actType == 3 && _isActivationGroup1)
							{
								_num++;
								break;
							}
						}
						else if (!_isActivationGroup1)
						{
							// Above the lab level, the scan stops only when group 1 is not
							// activated and the meal is below MEAL_NORMAL; otherwise later
							// children are still checked.
							if (_data.meal < ActivityDoctorLabData.MEAL_NORMAL)
							{
								break;
							}
						}
					}
					return _num;
				}
			}

			return 0;
		}

	}
}

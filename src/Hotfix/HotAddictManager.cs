/*
 * Replaces the anti-addiction checks. GetUserType and GetAge return type E and age 20 when the
 * feature is off or realNameType is 0. Otherwise they use the base method or account data for the
 * "qin" login type and IdentityUtil for the rest. CheckLogin, which OnCheckOnline also runs, lets
 * user types A to D in only on allowed days between 20:00 and 21:00 server-local time. If the
 * check fails, it shows an alert whose button logs in again. IsInHoliday decides the allowed days
 * from the weekday and the two date lists.
 */
using UnityEngine;
using Dalnoro.App.Addict;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Version;
using Dalnoro.Channel;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.App.Addict.AddictManager))]
    class HotAddictManager
    {
		static wxb.Hotfix __Hotfix_GetUserType;
		static wxb.Hotfix __Hotfix_GetAge;

		[ReplaceFunction]
		public static int GetUserType()
		{
			if (AddictManager.IsEnable())
			{
				if (VersionManager.realNameType == 0)
				{
					return AddictUserType.E;
				}
				else
				{
					if (ChannelManager.loginType == "qin")
					{
						// For the "qin" login, the base GetUserType runs through its hook.
						return (int)__Hotfix_GetUserType.Invoke(null);
					}
					else
					{
						return IdentityUtil.GetUserType();
					}
				}
            }
            return AddictUserType.E;
        }
		[ReplaceFunction]
		public static int GetAge()
		{
			if (AddictManager.IsEnable())
			{
				if (VersionManager.realNameType == 0)
				{
					return 20;
				}
				else
				{
					if (ChannelManager.loginType == "qin")
					{
						var serverDate = TimeManager.GetServerLocalDateTime();
						// The birth date is found by counting ageDay days back from server-local
						// now.
						var bDate = serverDate.AddDays(-Qingame.Account.AccountManager.ageDay);

						// A birth date on 29 February is moved to the 28th when the current year
						// is not a multiple of 4, so the DateTime built below is valid in that
						// year.
						if (serverDate.Year % 4 != 0 && bDate.Month == 2 && bDate.Day == 29)
						{
							bDate = bDate.AddDays(-1);
						}

						// Age is the year difference, less one when this year's birthday is still
						// ahead; born in June and checked in March ten years later gives 9.
						if (new System.DateTime(serverDate.Year, bDate.Month, bDate.Day) <= serverDate)
						{
							return serverDate.Year - bDate.Year;
						}
						else
						{
							return serverDate.Year - bDate.Year - 1;
						}
					}
					else
					{
						return IdentityUtil.GetAge();
					}
				}
            }
            return 20;
        }
		/// <summary>
		/// Dates in blackHoliday are refused even on Friday to Sunday; dates in holidays are
		/// allowed on other weekdays.
		/// </summary>
		public static string[] blackHoliday = {
			"2021-9-18",
			"2021-9-26",
			"2021-10-9",
		};
		public static string[] holidays = {
			"2021-9-20",
			"2021-9-21",
			"2021-10-4",
			"2021-10-5",
			"2021-10-6",
			"2021-10-7",
		};
		[ReplaceFunction]
		public static void OnCheckOnline()
		{
            CheckLogin();
        }
		[ReplaceFunction]
		public static bool CheckLogin()
		{
				// Returning true means an alert was shown. Type A is refused outright when
				// realNameType is 2, and otherwise shares the day and hour window with types B to
				// D.
				int userType = AddictManager.GetUserType();

				if (userType == AddictUserType.A)
				{
					ChannelDefinition def = MultiChannelDefined.GetInstance().GetDef(ChannelManager.channelType);
					if (VersionManager.realNameType == 2)
					{
						Relogin(LangDefined.GetText("请先进行实名认证后再进入游戏！"), OnRelogin);
						return true;
					}
					else
					{
						var nowtime = TimeManager.GetServerLocalDateTime();

						if (!IsInHoliday())
						{
							Relogin(LangDefined.GetText("您(游客)只能只在周五,周六,周日及法定节假日20:00-21:00登录游戏，请完善账号信息"), OnRelogin);
							return true;
						}
						else
						{
							// Only hour 20 passes, so 20:59 is accepted and 21:00 or 19:59 is
							// refused.
							if (nowtime.Hour >= 21 || nowtime.Hour < 20)
							{
								Relogin(LangDefined.GetText("您(游客)只能只在周五,周六,周日及法定节假日20:00-21:00登录游戏，请完善账号信息"), OnRelogin);
								return true;
							}
							else
							{
								return false;
							}
						}
					}
				}
				else if (userType == AddictUserType.B || userType == AddictUserType.C || userType == AddictUserType.D)
				{
					var nowtime = TimeManager.GetServerLocalDateTime();

					if (!IsInHoliday())
					{
						Relogin(LangDefined.GetText("您(未成年)只能只在周五,周六,周日及法定节假日20:00-21:00登录游戏，请合理安排时间"), OnRelogin);
						return true;
					}
					else
					{
						if (nowtime.Hour >= 21 || nowtime.Hour < 20)
						{
							Relogin(LangDefined.GetText("您(未成年)只能只在周五,周六,周日及法定节假日20:00-21:00登录游戏，请合理安排时间"), OnRelogin);
							return true;
						}
						else
						{
							return false;
						}
					}
				}
			return false;
		}

		public static bool IsInHoliday()
		{
			var nowtime = TimeManager.GetServerLocalDateTime();
			// Month and day are formatted without leading zeros, so list entries must use the same
			// form to match.
			string dateString = string.Format("{0}-{1}-{2}", nowtime.Year, nowtime.Month, nowtime.Day);

			//在特殊黑名单列表里面
			if (System.Array.IndexOf(blackHoliday, dateString) != -1)
				return false;

			if (nowtime.DayOfWeek == System.DayOfWeek.Saturday
				|| nowtime.DayOfWeek == System.DayOfWeek.Sunday
				|| nowtime.DayOfWeek == System.DayOfWeek.Friday)
				return true;

			if (System.Array.IndexOf(holidays, dateString) != -1)
				return true;

			return false;
		}

		private static void Relogin(string message, System.Action<object> OnReLogin)
		{
			AlertInfo info = new AlertInfo();
			//通用弹框
			info.title = LangDefined.GetText("防沉迷");
			info.confirmLabel = LangDefined.GetText("退出登录");
			info.subTitle = string.Empty;
			info.message = message;
			// Confirming the alert calls OnRelogin, which runs SystemManager.ReLogin.
			info.OnConfirm = OnReLogin;
			UIManager.ShowSystemAlert("DefaultAlertPanel", info);
        }

        private static void OnRelogin(object obj)
        {
            Dalnoro.App.Misc.SystemManager.ReLogin();
        }
		public static string GetDes()
		{
			if (ChannelManager.loginType == "qin")
			{
				// Reports missing real-name data when authState or ageDay is zero, and otherwise
				// the age in days.
				if (Qingame.Account.AccountManager.authState == 0 || Qingame.Account.AccountManager.ageDay == 0)
				{
					return "无实名信息";
				}
				else
				{
					return string.Empty
					+ "年龄天数:" + Qingame.Account.AccountManager.ageDay.ToString() + "\n";
				}
			}
			else
			{
				return IdentityUtil.GetDes();
			}
		}
    }
}

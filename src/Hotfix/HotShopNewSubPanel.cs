/*
 * Replaces ShopNewSubPanel's Init and RefreshRefTime. This gives the OtherWorld shop a closing
 * countdown and changes how the refresh time text is built for other shop types. Init marks the
 * OtherWorld definition as SpecialTreatment before running the replaced Init, then sets the
 * caption and tip labels by shop type. RefreshRefTime shows a fixed date text for CreationMonth
 * shops and for Invitation shops from April on. In all other cases it lets HotfixTime compute a
 * countdown from server local time.
 */
using UnityEngine;
using System;
using wxb;
using Dalnoro.Module;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Misc;
using Dalnoro.App.TimeDate;
using Qingame.Utils;
using Dalnoro.App.Invitation;
using Dalnoro.App.OtherWorld;
using Dalnoro.Enum;

namespace Dalnoro.Hotfix {
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.Module.ShopNewSubPanel))]
	internal class HotShopNewSubPanel {
		private static wxb.Hotfix __Hotfix_Awake;
		private static wxb.Hotfix __Hotfix_Init;
		private static wxb.Hotfix __Hotfix_RefreshRefTime;
		
		[ReplaceFunction]
		public static void Init(Dalnoro.Module.ShopNewSubPanel panel, ShopType shopType){
			ShopTypeDefinition def = ShopDefined.GetInstance().GetShopTypeDefinition(shopType);
			if (def != null && def.type == HotfixShopType.OtherWorld)
			{
				// The definition is changed before the replaced Init runs, so that run already
				// sees SpecialTreatment as the refresh type.
				def.refreshType=(ShopRefreshCycleType)HotfixShopRefreshCycleType.SpecialTreatment;
			}
			__Hotfix_Init.Invoke(panel,shopType);
			//文字处理
			Transform labelTrans = (ClassPrivateTool.GetPrivateField(panel, "_leftTimeLabel", null) as UILabel).transform.Find("Label");
			if (labelTrans != null)
			{
				UILabel label = labelTrans.GetComponent<UILabel>();
				if (label != null)
				{
					if ((byte)shopType == HotfixShopType.OtherWorld)
					{
						label.text = LangDefined.GetText("商店关闭：");
					}
					else
					{
						label.text = LangDefined.GetText("自动刷新：");
					}
				}
			}
			//处理提示文字
			labelTrans = panel.transform.Find("RefreshContainer/TipsLabel");
			if (labelTrans != null)
			{
				if ((byte)shopType == HotfixShopType.OtherWorld)
				{
					labelTrans.gameObject.SetActive(true);
					labelTrans.GetComponent<UILabel>().text = LangDefined.GetText("商店关闭后货币会转化为铜币");
				}
				else
				{
					labelTrans.gameObject.SetActive(false);
				}
			}
		}
		[ReplaceFunction]
		private static void RefreshRefTime(Dalnoro.Module.ShopNewSubPanel panel){
			UILabel _leftTimeLabel = ClassPrivateTool.GetPrivateField(panel, "_leftTimeLabel", null) as UILabel;
			//活动商店刷新时间处理
			if (panel.typeDef.refreshType == (ShopRefreshCycleType)HotfixShopRefreshCycleType.CreationMonth)
			{
				_leftTimeLabel.text = LangDefined.GetText("1月1日0时");
			}
			else if (panel.typeDef.type == HotfixShopType.Invitation)
			{
				DateTime nowTime = TimeManager.GetServerLocalDateTime();
				// Invitation shops show the fixed January 1 text from April through December. From
				// January to March they use the usual countdown.
				if (nowTime.Month >= 4)
				{
					_leftTimeLabel.text = LangDefined.GetText("1月1日0时");
				}
				else
				{
					HotfixTime(panel,_leftTimeLabel);
				}
			}
			else
			{
				HotfixTime(panel,_leftTimeLabel);
			}
		}
		/// <summary>
		/// Writes a countdown in seconds formatted by TimeUtil.Format. If no branch matches the
		/// shop's type or refresh cycle, the label keeps its current text.
		/// </summary>
		private static void HotfixTime(Dalnoro.Module.ShopNewSubPanel panel,UILabel _leftTimeLabel) {
			DateTime nowTime = TimeManager.GetServerLocalDateTime();
			if (panel.typeDef.type == HotfixShopType.OtherWorld)
			{
				OtherWorldDefinition def = OtherWorldManager.GetNowDef();
				if (def != null)
				{
					// Counts down to the current OtherWorld definition's hideTime. With no current
					// definition, it shows zero.
					TimeSpan span = def.hideTime - TimeManager.GetServerLocalDateTime();
					_leftTimeLabel.text = TimeUtil.Format((uint)span.TotalSeconds, true, true);
				}
				else
				{
					_leftTimeLabel.text = TimeUtil.Format(0, true, true);
				}
			}
			else if (panel.typeDef.refreshType == ShopRefreshCycleType.Day)
			{
				// Counts down to the next local midnight. Example: at 22:30 the span is 1.5 hours,
				// which is 5400 seconds.
				TimeSpan refreshSpan = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day).AddDays(1) - TimeManager.GetServerLocalDateTime();
				_leftTimeLabel.text = TimeUtil.Format((uint)refreshSpan.TotalSeconds, true, true);
			}
			else if (panel.typeDef.refreshType == ShopRefreshCycleType.Week)
			{
				// Finds the number of days to the next Monday. Sunday gives 1; any other day gives
				// 1 + 7 − its index, so Monday (1) gives 7 and Saturday (6) gives 2. The target is
				// midnight at the start of that day.
				int differ = 1;
				if (nowTime.DayOfWeek != DayOfWeek.Sunday)
					differ += 7 - (int)nowTime.DayOfWeek;
				TimeSpan refreshSpan = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day).AddDays(differ) - TimeManager.GetServerLocalDateTime();
				_leftTimeLabel.text = TimeUtil.Format((uint)refreshSpan.TotalSeconds, true, true);
			}
			else if (panel.typeDef.refreshType == ShopRefreshCycleType.Month)
			{
				// Counts down to midnight on the first day of next month. AddMonths rolls December
				// over to January of the next year.
				TimeSpan refreshSpan = new DateTime(nowTime.Year, nowTime.Month, 1).AddMonths(1) - TimeManager.GetServerLocalDateTime();
				_leftTimeLabel.text = TimeUtil.Format((uint)refreshSpan.TotalSeconds, true, true);
			}
		}
	}
}

/*
 * Patches the week-card activity panel, reading and writing the panel's private fields by name
 * through ClassPrivateTool and calling the panel's own method through the matching __Hotfix_ field
 * before or after the extra steps. Init wires the card icon click once, then fills the old price
 * and greys the go button when joining is closed. OnClickBuy and OnTime gate the purchase and the
 * countdown on HotActivityCardDayHandler.IsCanJoin. Refresh adds a days-left text that GetLeftDay
 * works out from the activity step.
 */
using System;
using UnityEngine;
using wxb;

using Dalnoro.Module;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Guild;
using Dalnoro.App.Award;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(ActivityWeekCardPanel))]
	[AutoInitAndRelease]
	class HotActivityWeekCardPanel
	{
		static wxb.Hotfix __Hotfix_Init;
		static wxb.Hotfix __Hotfix_OnClickBuy;
		static wxb.Hotfix __Hotfix_OnTime;
		static wxb.Hotfix __Hotfix_Refresh;

		[ReplaceFunction]
		static void Init(ActivityWeekCardPanel source, ActivityInfo info)
		{
			UITexture _cardIcon = ClassPrivateTool.GetPrivateField(source, "_cardIcon") as UITexture;

			// The icon is looked up and its click wired only while the private field is empty, so
			// later Init calls reuse it; removing the delegate before adding it keeps a single
			// OnClickCard subscription.
			if (_cardIcon == null)
			{
				_cardIcon = source.transform.Find("CardIcon").GetComponent<UITexture>();
				UIEventListener.VoidDelegate del = ClassPrivateTool.GetDelegate(typeof(UIEventListener.VoidDelegate), "OnClickCard", source.GetType(), source) as UIEventListener.VoidDelegate;
				UIEventListener.Get(_cardIcon.gameObject).onClick -= del;
				UIEventListener.Get(_cardIcon.gameObject).onClick += del;

				ClassPrivateTool.SetPrivateField(source, "_cardIcon", _cardIcon);
			}

			// Runs the panel's own Init; the price and button steps below act on the labels and
			// button field it uses.
			__Hotfix_Init.Invoke(source, info);

			// Only the first child definition is read, so an empty childList would throw here.
			ActivityCardDayDefinition def = info.definition.childList[0] as ActivityCardDayDefinition;

			UILabel _oldPrizeNumLabel = ClassPrivateTool.GetPrivateField(source, "_oldPrizeNumLabel") as UILabel;
			UILabel _prizeNumLabel = ClassPrivateTool.GetPrivateField(source, "_prizeNumLabel") as UILabel;
			// A positive prePrice is shown as the formatted old price; with prePrice 0 the old
			// label copies the current price label, so both read the same.
			_oldPrizeNumLabel.text = def.prePrice > 0 ? PayDefined.GetInstance().GetPriceDesByNum(def.prePrice) : _prizeNumLabel.text;

			bool canJoin = (bool)ClassPrivateTool.CallPrivateMethod(source, "IsCanJoin");
			(ClassPrivateTool.GetPrivateField(source, "_goButton") as GameObject).transform.GetComponent<UISprite>().SetGray(!canJoin);

		}

		[ReplaceFunction]
		static void OnClickBuy(ActivityWeekCardPanel source, GameObject go)
		{
			var baseSource = source as BaseActivityPanel;
			// A null activityInfo skips every check and goes straight to the base purchase.
			if (baseSource.activityInfo != null)
			{
				if (baseSource.activityInfo.definition.childList.Count > 0)
				{
					// A step above zero is treated as already active, so the click ends with a
					// tip.
					if (baseSource.activityInfo.step > 0)
					{
						UIManager.ShowFloatTips(LangDefined.GetText("已经是激活状态"), 1.0f);
						return;
					}

					ActivityCardDayDefinition def = baseSource.activityInfo.definition.childList[0] as ActivityCardDayDefinition;
					if (def.awardId > 0)
					{
						bool was_limited = false;
						int limit = AwardManager.GetAwardIsLimit(def.awardId, out was_limited);
						int times = AwardManager.GetTimes(def.awardId);
						// The purchase is blocked only when the award reports a limit and its
						// times count has reached it, e.g. limit 1 and times 1.
						if (was_limited && limit <= times)
						{
							UIManager.ShowFloatTips(LangDefined.GetText("购买次数已达上限"), 1.0f);
							return;
						}
					}
					if (!HotActivityCardDayHandler.IsCanJoin(baseSource.activityInfo))
					{
						UIManager.ShowFloatTips(LangDefined.GetText("活动参与时间已结束"), 1.0f);
						return;
					}
				}

				// _lastPayTime is reset to DateTime.MinValue before every base OnClickBuy call, on
				// both branches.
				ClassPrivateTool.SetPrivateField(source, "_lastPayTime", DateTime.MinValue);
				__Hotfix_OnClickBuy.Invoke(source, go);
			}
			else
			{
				ClassPrivateTool.SetPrivateField(source, "_lastPayTime", DateTime.MinValue);
				__Hotfix_OnClickBuy.Invoke(source, go);
			}
		}

		[ReplaceFunction]
		static bool IsCanJoin(ActivityCardDayPanel source)
		{
			// Uses the same join rule as the week-card checks above.
			return HotActivityCardDayHandler.IsCanJoin(source.activityInfo);
		}

		[ReplaceFunction]
		static void OnTime(ActivityWeekCardPanel source)		//更新倒计时
		{
			ActivityInfo activityInfo = (source as BaseActivityPanel).activityInfo;
			if (activityInfo != null)
			{
				UILabel _timeLabel = ClassPrivateTool.GetPrivateField(source, "_timeLabel") as UILabel;

				if (HotActivityCardDayHandler.IsCanJoin(source.activityInfo))
				{
					// An end time at either DateTime extreme shows a permanent label instead of a
					// countdown.
					if (activityInfo.endTime == DateTime.MinValue || activityInfo.endTime == DateTime.MaxValue)
					{
						_timeLabel.text = LangDefined.GetText("永久");
						return;
					}

					// Seconds from server-local now to the handler's last join time, truncated to
					// whole seconds.
					long second = (long)(HotActivityCardDayHandler.LastJoinTime(activityInfo).Subtract(TimeManager.GetServerLocalDateTime()).TotalSeconds);
					_timeLabel.text = TimeUtil.GetFullOffsetString(second);
				}
				else
				{
					_timeLabel.text = LangDefined.GetText("已结束");
				}
			}
		}

		[ReplaceFunction]
		static void Refresh(ActivityWeekCardPanel source)
		{
			__Hotfix_Refresh.Invoke(source);

			ActivityInfo activityInfo = (source as BaseActivityPanel).activityInfo;
			// The days-left text is written only after the base Refresh and only while step is
			// positive.
			if (activityInfo != null && activityInfo.step > 0)
			{
				UILabel _haveReceiveLabel = ClassPrivateTool.GetPrivateField(source, "_haveReceiveLabel") as UILabel;
				_haveReceiveLabel.text = string.Format(LangDefined.GetText("{0}天后失效"), GetLeftDay(activityInfo));

			}
		}

		static long GetLeftDay(ActivityInfo activityInfo)
		{
			if (activityInfo.step <= 0) return 0;

			// totalDay defaults to the child count and is replaced by a positive "totalDay" entry
			// in passHotData; any exception while reading it keeps the default. With 7 children,
			// an entry of 30 and step 5 the result is 25; with no entry and step 9 it is clamped
			// to 0.
			int totalDay = activityInfo.definition.childList.Count;
			try
			{
				if ((activityInfo.definition.childList[0] as ActivityCardDayDefinition).passHotData.TryGetValue("totalDay", out string totalDay1))
				{
					int parse = totalDay1.ToInt32();
					if (parse > 0)
					{
						totalDay = parse;
					}
				}
			}
			catch { }
			long left = totalDay - activityInfo.step;
			if (left < 0) left = 0;
			return left;
		}
	}
}

/*
 * Replaces the hero rank group's rank-up event, rank-up click and delayed rank-up request. The
 * click handler rebuilds HotHeroManager's temporary cost tally from the selected materials and
 * checks the level, slot material counts and item counts for the next rank. It shows a confirm
 * alert when the hero is locked or in a team, or when any material hero is above level 1;
 * confirming, or no alert at all, runs the original click. A rank-up event for the shown hero at
 * rank 6 or 10 with rankSkinInfo set is handled here, and all other events go to the original.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using wxb;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(HeroRankGroup))]
	class HotHeroRankGroup
	{
		static wxb.Hotfix __Hotfix_InitUI;
		/// <summary>
		/// This is public static and read by OnRankUpEvent. Any non-null value sends rank 6 and 10
		/// rank-ups of the shown hero to the local branch.
		/// </summary>
		public static HeroInfo rankSkinInfo;
		static wxb.Hotfix __Hotfix_OnRankUpEvent;
		static wxb.Hotfix __Hotfix_OnRankUpClick;

		[ReplaceFunction]
		static void InitUI(HeroRankGroup group)
		{
			__Hotfix_InitUI.Invoke(group);
		}

		[ReplaceFunction]
		static void OnRankUpEvent(HeroRankGroup group, HeroInfo info)
		{
			var _heroInfo = group.GetPrivateField("_heroInfo") as HeroInfo;

			// This is a reference comparison, so only the exact HeroInfo object the group shows
			// can take the local branch.
			if (_heroInfo == info)
			{
				//是外观，刷新立绘
				if ((_heroInfo.rank == 6 || _heroInfo.rank == 10) && rankSkinInfo != null)
				{
					group.Init(_heroInfo);
					(group.GetPrivateField("_rankEffect") as GameObject)
						.SetActive(false);
					
					NGUITools.SetActiveChildren(group.GetPrivateField("_effectGruop") as GameObject,false);
					
					HotHeroMainPanel.HotfixShowHeroRankUp(info);
				}
				else
				{
					__Hotfix_OnRankUpEvent.Invoke(group, info);
				}
			}
			else
			{
				__Hotfix_OnRankUpEvent.Invoke(group, info);
			
			}
		}

		[ReplaceFunction]
		static void OnRankUpClick(HeroRankGroup group, GameObject go)
		{
			// The tally is cleared first so it reflects only this click. It is refilled only for
			// slots whose camp entry is 0.
			HotHeroManager.heroRankUpCostTemp.Clear();
			bool enough = true;
			List<HeroInfo> heros = new List<HeroInfo>();

			try
			{
				Dictionary<int, List<HeroRankSubstituteInfo>> _selectDict = group.GetPrivateField("_selectDict")
					as Dictionary<int, List<HeroRankSubstituteInfo>>;
				HeroInfo _heroInfo = group.GetPrivateField("_heroInfo") as HeroInfo;

				if (!HotHeroManager.CheckInFetter(_heroInfo,true))
					return;

				// The unchecked cast wraps instead of throwing: a rank of 255 gives 256, which
				// becomes 0.
				var nextRankDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(_heroInfo.unitId, unchecked((byte)(_heroInfo.rank + 1)));
				if (null != nextRankDef)
				{
					if (_heroInfo.level < nextRankDef.needLevel)
						enough = false;

					// GetMin caps the slots at the shortest of the four per-slot arrays. A null
					// array gives zero slots, so no slot is checked.
					int slotCount = GetMin(nextRankDef);
					for (int i = 0; i < slotCount; i++)
					{
						if (_selectDict.ContainsKey(i))
						{
							var selections = _selectDict[i];

							int currNum = 0;
							for (int j = 0; j < selections.Count; j++)
							{
								// A selection holding a hero counts once and tallies that hero's
								// own camp and rank. A selection without a hero counts selectNum
								// times and is tallied at the slot's required rank.
								if (selections[j].heroInfo != null)
								{
									heros.Add(selections[j].heroInfo);
									currNum++;

									if (nextRankDef.heroCamps[i] == 0)
										HotHeroManager.AddCostTemp(selections[j].heroInfo.definition.camp,selections[j].heroInfo.rank,1);
								}
								else
								{
									for (int k = 0; k < selections[j].selectNum; k++)
									{
										currNum++;
										if (nextRankDef.heroCamps[i] == 0)
											HotHeroManager.AddCostTemp(selections[j].itemInfo.definition.camp,nextRankDef.heroRanks[i],1);
									}
								}
							}

							// A slot is short when fewer than costs[i] materials are counted, and
							// a slot missing from _selectDict is short too.
							if (currNum < nextRankDef.costs[i])
								enough = false;
						}
						else
						{
							enough = false;
						}
					}

					if (nextRankDef.itemIds != null && nextRankDef.itemCosts != null)
					{
						// Items are checked over the shorter of the two arrays, so an id or cost
						// without a partner is ignored.
						slotCount = Math.Min(nextRankDef.itemIds.Length, nextRankDef.itemCosts.Length);
						for (int i = 0; i < slotCount; i++)
						{
							if (ItemManager.GetItemCount(nextRankDef.itemIds[i]) < nextRankDef.itemCosts[i])
								enough = false;
						}
					}
				}

				if(enough && _heroInfo != null)
				{
					// A locked or team hero gets its own confirm alert and returns at once, so the
					// refund alert below is never shown in that case.
					if (_heroInfo.isLock || _heroInfo.isTeam)
					{
						var alert = new AlertInfo();
						alert.title = LangDefined.GetText("提示");
						alert.message = LangDefined.GetText(string.Format("该升星英雄处于{0}状态，是否升星",
							_heroInfo.isTeam ? "上阵" : "锁定"));
						alert.OnConfirm = (obj) => 
						{
							__Hotfix_OnRankUpClick.Invoke(group, go);
						};
						UIManager.ShowAlert("DefaultConfirmAlertPanel", alert);
						return;
					}
				}
			}
			catch
			{
				// ignored
			}

			// Any exception above is swallowed, and flow continues with whatever enough and heros
			// had reached. If everything is met and a material hero is above level 1, the refund
			// notice is shown and the original runs only on confirm.
			if (enough && CheckHeroLevel(heros))
			{
					var alert = new AlertInfo();
					alert.title = LangDefined.GetText("提示");
					alert.message = LangDefined.GetText("将返还材料英雄升级、进阶消耗的全部铜币、英魂、英雄进阶石和法宝升级消耗的部分材料，是否继续？");
					alert.OnConfirm = (obj) =>
					{
						__Hotfix_OnRankUpClick.Invoke(group, go);
					};
					UIManager.ShowAlert("DefaultConfirmAlertPanel", alert);
					return;
			}

			__Hotfix_OnRankUpClick.Invoke(group, go);
		}

		[ReplaceFunction]
		static IEnumerator HeroRankUp(HeroRankGroup group, List<SpObject> costList)
		{
			// After a 1.2 second wait, PropertyManager.OpenGet is called, the rank-up is sent with
			// the given cost list, and the effect mask is hidden.
			yield return new WaitForSeconds(1.2f);

			var _effectMask = group.GetPrivateField("_effectMask") as GameObject;
			var _heroInfo = group.GetPrivateField("_heroInfo") as HeroInfo;
			
			PropertyManager.OpenGet();
			HeroManager.UpRankToServer(_heroInfo.uid, costList);
			_effectMask.SetActive(false);
		}
		
		/// <summary>
		/// Returns true at the first hero above level 1; an empty list gives false.
		/// </summary>
		private static bool CheckHeroLevel(List<HeroInfo> heros)
		{
			for (int i = 0; i < heros.Count; i++)
			{
				if (heros[i].level > 1)
					return true;
			}

			return false;
		}

		private static int GetMin(HeroRankUpDefinition nextRankDef)
		{
			if(nextRankDef.heroIds != null && nextRankDef.heroRanks != null &&
			   nextRankDef.heroCamps != null && nextRankDef.costs != null)
			{
				int numTemp = nextRankDef.heroIds.Length;

				if (numTemp > nextRankDef.heroRanks.Length)
					numTemp = nextRankDef.heroRanks.Length;
				if (numTemp > nextRankDef.heroCamps.Length)
					numTemp = nextRankDef.heroCamps.Length;
				if (numTemp > nextRankDef.costs.Length)
					numTemp = nextRankDef.costs.Length;
					
				return numTemp;
			}

			return 0;
		}

	}
}

/*
 * Replaces two methods of DeadlyTrainRankPanel through wxb hotfix attributes. RefreshRank fetches
 * the list for a rank type from RankManager and sorts it by ascending rank. It then reuses or
 * creates item views held in the panel's private fields, hides the leftovers and invokes the
 * panel's RefreshOwnRank by reflection. RefreshOwnRank first invokes __Hotfix_RefreshOwnRank and
 * then adds the player's head icon, title and honor when the rank is non-zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;

namespace Dalnoro.Hotfix
{

	[wxb.AutoInitAndRelease]
	[wxb.ReplaceType(typeof(Dalnoro.Module.DeadlyTrainRankPanel))]
	class HotDeadlyTrainRankPanel
	{
		/// <summary>
		/// Invoked at the start of the RefreshOwnRank replacement with the same arguments, before
		/// the head icon, title and honor are added.
		/// </summary>
		static wxb.Hotfix __Hotfix_RefreshOwnRank;

		/// <summary>
		/// Orders by ascending rank: ranks 3 and 5 give -1, so 3 comes first. Equal ranks give 0,
		/// and List.Sort is not stable, so their relative order may change.
		/// </summary>
		static int RankSort(RankInfo f, RankInfo s)
		{
			if (f.rank < s.rank)
			{
				return -1;
			}
			else if (f.rank > s.rank)
			{
				return 1;
			}
			return 0;
		}
		
		[wxb.ReplaceFunction]
		static void RefreshRank(Dalnoro.Module.DeadlyTrainRankPanel source, RankType type)
		{
			RankInfoList<RankInfo> rankInfoList = RankManager.GetRankList<RankInfo>(type);
			if (rankInfoList != null)
			{
				List<RankInfo> rankList = rankInfoList.list;
				// Sorts rankInfoList.list in place, so the list later passed to RefreshOwnRank is
				// the sorted one.
				rankList.Sort(RankSort);
				int index = 0;
				
				// Private fields are read by name; if a value is not of the cast type, the as cast
				// yields null.
				var _itemList = source.GetPrivateField("_itemList") as List<Dalnoro.Module.DeadlyTrainRankItem>;
				var _rankGrid = source.GetPrivateField("_rankGrid") as UIGrid;
				var _rankScrollView = source.GetPrivateField("_rankScrollView") as UIScrollView;
	
				// index is declared outside the loop so that afterwards it equals the number of
				// entries shown, which the NoBus check and the hide loop both use.
				for (; index < rankList.Count; index++)
				{
					RankInfo rankInfo = rankList[index];
					Dalnoro.Module.DeadlyTrainRankItem rankItem = null;

					// Item views are pooled, and new ones are added under the grid only when the
					// list outgrows the pool. For example, 12 entries with 10 pooled items reuse
					// 10 and create 2.
					if (index >= _itemList.Count)
					{
						rankItem = NGUITools.AddChild(_rankGrid.gameObject, source.DeadlyTrainRankItem).GetComponent<Dalnoro.Module.DeadlyTrainRankItem>();
						_itemList.Add(rankItem);
					}
					else
					{
						rankItem = _itemList[index];
						// A reused item may have been hidden by an earlier refresh, so it is
						// activated again.
						rankItem.gameObject.SetActive(true);
					}

					rankItem.Init(rankInfo);
				}

				//如果nobus节点被用作其他活动的内容，则切换排行榜时需要隐藏
				source.transform.Find("NoBus").gameObject.SetActive(index == 0);

				// Hides pooled items beyond the current count; with 10 pooled and 7 entries, items
				// 7 to 9 are hidden.
				for (int i = index; i < _itemList.Count; i++)
				{
					_itemList[i].gameObject.SetActive(false);
				}

				// The grid is repositioned after the activation changes so hidden items leave no
				// gaps, then the scroll view goes back to its start.
				_rankGrid.Reposition();
				_rankScrollView.ResetPosition();
				// Reached only when the rank list is not null; with a null list, nothing on the
				// panel changes.
				source.CallPrivateMethod("RefreshOwnRank", rankInfoList);
			}
		}

		[wxb.ReplaceFunction]
		static void RefreshOwnRank(Dalnoro.Module.DeadlyTrainRankPanel source, RankInfoList<RankInfo> rankInfoList)
		{
			__Hotfix_RefreshOwnRank.Invoke(source, rankInfoList);

			// A rank of 0 skips the icon, title and honor, leaving only what the invoked hook
			// produced.
			if (rankInfoList.rank != 0)
			{
				Transform parent = source.transform.Find("OwnRankGroup/Icon");
				var _iconParent = parent.GetComponentInChildren<PlayerHeadIcon>();
				// The head icon is created at 70 by 70 only on the first refresh and is found
				// again under the Icon node on later ones.
				if (_iconParent == null)
				{
					_iconParent = AssetManager.AddUIComponent<PlayerHeadIcon>(parent.gameObject);
					_iconParent.SetSize(70, 70);
				}
				_iconParent.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath, (byte)PlayerHeadIconType.InfoFrame);

				UIUtil.AddTitle(source.transform.Find("OwnRankGroup/TitleShowExtend"), HotfixUserManager.titleId, false, (byte)TitleIconType.SCROLLVIEW, (int)TitleIconSource.Other);
				HotfixUIUtil.AddHonor(source.transform.Find("OwnRankGroup/HonorShowExtend"), HotfixUserManager.honorId);
			}
		}
	}
}

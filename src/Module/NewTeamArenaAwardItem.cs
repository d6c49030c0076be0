/*
 * Renders one row of the team arena prize list. Init reads an ArenaDailyPrizeDefinition from the
 * loop info's extended dictionary and shows its rank bracket. SetReward lays out reward icons in
 * the row's own scroll view, reusing the icons this row already created.
 */
using Hotfix.src.ScriptAssets.Defined;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
	[HotfixItem(OwnerTypeList = new[] { typeof(NewTeamArenaAwardPanel) })]
	public class NewTeamArenaAwardItem : IGameHotFixLoopItemInterface
	{
		private ListCache<CommonIcon> _rewardIcons = new ListCache<CommonIcon>(null);
		private RankGroup rankGroup; // 排名
		private UIGrid _rewardGrid;
		private UIScrollView _rewardSv;

		Dalnoro.Defined.ArenaDailyPrizeDefinition Info;
		public override void Awake()
		{
			var anchor = this.gameObject.transform;
			rankGroup = anchor.Find("RankGroup").AddComponent<RankGroup>();
			_rewardGrid = anchor.Find("Scroll View/Grid").GetComponent<UIGrid>();
			_rewardSv = anchor.Find("Scroll View").GetComponent<UIScrollView>();
			UIUtil.UpdatePanelOrder(_rewardSv.GetComponent<UIPanel>(), 1);
		}

		public override void Init(object obj = null)
		{
			var data = obj as HotfixCurrencyLoopBaseInfo;
			// The row data must carry the prize definition under the "Info" key; its start and end
			// bound the rank bracket.
			Info = data.hotfixExtendedDict["Info"] as ArenaDailyPrizeDefinition;
			var start = (uint)Info.start;
			var end = (uint)Info.end;
			// A single rank such as 1 to 1 shows one number, while a bracket such as 4 to 10 goes
			// to InitTwo(4, 10).
			if (start == end)
			{
				rankGroup.Init(start);
			}
			else
			{
				rankGroup.InitTwo(start, end);
			}
			return;
		}

		public override void OnEnable() { }

		public override void OnDisable()
		{
			_rewardIcons.OnDisable();
		}

		public override void Start() { }

		public override void OnDestory() { }

		public void SetReward(IList<Dalnoro.Defined.AwardInfoDefinition> rewards)
		{
			// Icons are reused by index and extra ones are created on the grid; e.g. with 5 cached
			// icons and 3 rewards, icons 0 to 2 are updated and 3 and 4 are hidden, so the cache
			// never shrinks.
			int i = 0;
			for (; i < rewards.Count; i++)
			{
				CommonIcon item;
				if (i < _rewardIcons.Count)
				{
					item = _rewardIcons[i];
				}
				else
				{
					item = GameObjectPoolManager.iconCache.AddComponent(_rewardGrid.gameObject);
					item.isTrigger = true;
					_rewardIcons.Add(item);
				}
				item.gameObject.SetActive(true);
				UIUtil.UpdateIcon(item, (uint)rewards[i].id, rewards[i].type, rewards[i].count, showCount: true, showName: true, 0, item.gameObject);
			}
			for (; i < _rewardIcons.Count; i++)
			{
				_rewardIcons[i].gameObject.SetActive(false);
			}
			// Grid layout is redone after icons are shown or hidden, and the scroll view is reset
			// to match it.
			_rewardGrid.Reposition();
			_rewardSv.ResetPosition();
		}

		public override void OnItemSelected(bool flag)
		{

		}

		public override void PlayStartTween(float delay, float time)
		{

		}

		public override void RefreshUI()
		{

		}





	}
}

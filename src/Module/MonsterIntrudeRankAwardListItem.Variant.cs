/*
 * Fills one row of a reward-by-rank list. Init reads the row's award definition from the loop item
 * data, RefreshAwardList draws its award icons into a grid, and a RankGroup shows the rank range.
 * Awake must run first, since it finds the grid and attaches the RankGroup that Init uses.
 */
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.FWUtil;
using Dalnoro.App.Res;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.FWUtil;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{ 
	public class MonsterIntrudeRankAwardListItem : IGameHotFixLoopItemInterface
	{
		private Transform transform { get { return gameObject.transform; } }
		
		private Mount.RankGroup rankGroup;
		private UIGrid _grid;
		/// <summary>
		/// Grows to the largest award count this item has drawn. RefreshAwardList reuses entries by
		/// index and never removes any.
		/// </summary>
		private ListCache<CommonIcon> icons = new ListCache<CommonIcon>();
		
		public override void Awake()
		{
			_grid = transform.Find("CommonRankItem/_Scroll View/_Grid").GetComponent<UIGrid>();
			UIPanel _uiPanel = transform.Find("CommonRankItem/_Scroll View").GetComponent<UIPanel>();
			if( _uiPanel != null)
			{
				UIUtil.UpdatePanelOrder(_uiPanel,2);
			}
			rankGroup = transform.Find("CommonRankItem/RankGroup").AddComponent<Mount.RankGroup>();
		}

		/// <summary>
		/// Example: a first row with 3 awards takes 3 icons from the pool. A next row with 12
		/// awards redraws those 3, adds 9 more, then shows the first ten and hides the last two.
		/// </summary>
		void RefreshAwardList(MonsterIntrudeAwardDefintion def)
		{
			for (int i = 0; i < def.awards.list.Count; i++)
			{
				var info = def.awards.list[i];
				if (icons.Count > i)
				{
					var uiicon = icons[i];
					UIUtil.UpdateIconShow(uiicon, info.id, info.type, info.count, false,
						uiicon.gameObject );
				}
				else
				{
					var uiicon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
					icons.Add(uiicon);
					UIUtil.UpdateIconShow(uiicon, info.id, info.type, info.count, false,
						uiicon.gameObject);
				}
			}
			
			var list = icons.GetList();
			// Icons from index 10 onward, and icons beyond this row's awards, are hidden, so at most ten show.
			int shown = Mathf.Min(10, def.awards.list.Count);
			for (int i = 0; i < list.Count; i++) //策划要求做多只显示10个物品
			{
				// Setting both states here also turns back on icons that an earlier, shorter row
				// hid.
				list[i].gameObject.SetActive(i < shown);
			}

			_grid.Reposition();
		}
		
		public override void Init(object obj)
		{
			HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
			var key = info.uid;
			var dict = info.hotfixExtendedDict;
			var def = dict["info"] as MonsterIntrudeAwardDefintion;
			if (def != null)
			{
				RefreshAwardList(def);
				// A max of 9999999 or more is drawn as an open range, so minLimit 101 gives
				// "100+". Any smaller max sends both bounds to InitTwo.
				if (def.maxLimit >= 9999999)
				{
					rankGroup.InitStr((def.minLimit - 1) + "+");
				}
				else
				{
					rankGroup.InitTwo(def.minLimit, def.maxLimit);
				}
			}
		}

		public override void OnEnable()
		{
		}

		public override void OnDisable()
		{
			icons.OnDisable();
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

		public override void Start()
		{

		}

		public override void OnDestory()
		{
		}
	}
}

/*
 * Shows one boss-damage prize row in a looping scroll list: its damage threshold, whether it is
 * the tier the player reached, and its reward icons. Init pulls the prize definition and the
 * reached flag out of the row's extended dictionary under the keys "def" and "reach", and
 * RefreshUI then draws them. Reward icons are kept in a cache owned by the row, so a reused row
 * keeps its earlier icons and only creates new ones when the prize has more rewards than before.
 */
using System;
using System.Linq;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.UI;
using Dalnoro.App.Cache;

namespace Dalnoro.Module
{
    public class AncientWarsHurtAwardItem : IGameHotFixLoopItemInterface
	{
		private UILabel _hurtLabel;
		private UIGrid _grid;
		private UILabel _reachLabel;
		
		private HotfixCurrencyLoopBaseInfo _baseInfo;
		private AncientWarsPrizeDefinition _def;
		private bool _reach;
		/// <summary>
		/// Icons this row has created, indexed in step with the prize's reward list; RefreshUI
		/// reuses them by position and hides any left over.
		/// </summary>
		private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
		public override void Awake ()
		{
            Transform trans = gameObject.transform;
			_hurtLabel = trans.Find("HurtLabel").GetComponent<UILabel>();
			_grid = trans.Find("Grid").GetComponent<UIGrid>();
			_reachLabel = trans.Find("ReachLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
			_baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Reset first so that a reused row whose dictionary has no "reach" entry never keeps
            // the previous row's highlight.
            _reach = false;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                object def;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("def", out def))
                {
                    _def = def as AncientWarsPrizeDefinition;
                }
                object reach;
                if (_baseInfo.hotfixExtendedDict.TryGetValue("reach", out reach))
                {
                    _reach = (bool)reach;
                }                
            }
        }

        public override void RefreshUI()
        {
            if (_def != null)
            {
                // The threshold shown is the prize's param1.
                _hurtLabel.text = string.Format(LangDefined.GetText("总伤害:{0}"), _def.param1);
                _reachLabel.gameObject.SetActive(_reach);
                var getList = _def.getList.list;
                int index = 0;
                // index is declared outside the loop because its final value, the reward count, is
                // where the hiding pass below starts.
                for (; index < getList.Count; index++)
                {
                    var r = getList[index];
                    CommonIcon commonIcon = null;
                    if (index < _iconList.Count)
                    {
                        commonIcon = _iconList[index];
                        // The drag component is added only if missing, so a cached icon is not
                        // given a second one on each refresh.
                        if (commonIcon.GetComponent<UIDragScrollView>() == null)
                        {
                            commonIcon.AddComponent<UIDragScrollView>();
                        }
                        commonIcon.gameObject.SetActive(true);
                    }
                    else
                    {
                        // A new icon comes from the shared icon pool, is parented to the grid and
                        // is recorded in the cache so later refreshes reuse it.
                        commonIcon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        commonIcon.AddComponent<UIDragScrollView>();
                        _iconList.Add(commonIcon);
                    }
                    commonIcon.SetSize(75, 75);
                    UIUtil.UpdateIcon(commonIcon, r.id, r.type, r.count, false, true, 75, commonIcon.gameObject);
                }
                var rawList = _iconList.GetList();
                // Hides cached icons past the current reward count; for example, 3 rewards with 5
                // cached icons hides entries 3 and 4.
                for (int i = index; i < rawList.Count; i++)
                {
                    if (rawList[i] != null)
                    {
                        rawList[i].gameObject.SetActive(false);
                    }
                }
                // Repositions the grid after the shown and hidden icons change so the visible ones
                // are laid out without gaps.
                _grid.Reposition();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }        
    }
}

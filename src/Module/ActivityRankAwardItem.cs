/*
 * Fills one row of a rank reward list. It reads an ActivityRankDefinition from the loop info's
 * extended data under "def", shows the minimum-score label when one is set, shows the rank or rank
 * range, and lays out that definition's reward icons in the second grid. The first grid's children
 * are hidden. The static RefreshList reuses cached icons by index and can serve any grid and
 * scroll view pair.
 */
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityRankAwardItem : IGameHotFixLoopItemInterface
    {
        private ListCache<CommonIcon> _iconList1 = new ListCache<CommonIcon>();
        private ListCache<CommonIcon> _iconList2 = new ListCache<CommonIcon>();
        private RankGroup _rankGroup;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private ActivityRankDefinition _def;
        private UIGrid _grid1;
        private UIGrid _grid2;

        private UIScrollView _sv1;
        private UIScrollView _sv2;
        private UILabel _minScoreLimit;
        public override void Awake()
        {
            var panel = gameObject.GetComponentInParent<UIPanel>();
            _sv1 = gameObject.transform.Find("ScrollView1").GetComponent<UIScrollView>();
            _grid1 = _sv1.transform.Find("Grid").GetComponent<UIGrid>();
            _sv2 = gameObject.transform.Find("ScrollView2").GetComponent<UIScrollView>();
            _grid2 = _sv2.transform.Find("Grid").GetComponent<UIGrid>();
            _minScoreLimit = gameObject.transform.Find("ScoreLabel").GetComponent<UILabel>();
            if (panel != null)
            {
                // Both nested scroll panels draw one depth above the enclosing panel so they
                // render over the row.
                _sv1.GetComponent<UIPanel>().depth = panel.depth + 1;
                _sv2.GetComponent<UIPanel>().depth = panel.depth + 1;
            }
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;

            // Reset so a row reused without a "def" entry draws nothing instead of showing the
            // previous definition.
            _def = null;
            object o;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out o))
            {
                _def = o as ActivityRankDefinition;
                // The label appears only for a positive minimum score and is hidden otherwise, so
                // reused rows drop stale text.
                if (_def.minScore > 0)
                {
                    _minScoreLimit.gameObject.SetActive(true);
                    _minScoreLimit.text = string.Format(LangDefined.GetText("最低{0}{1}"), RankSystemHelper.ActivityToScoreName(_def.id), _def.minScore);
                }
                else
                {
                    _minScoreLimit.gameObject.SetActive(false);
                }
            }

            // The RankGroup component is added once, on the first Init, and reused.
            if (_rankGroup == null)
            {
                _rankGroup = gameObject.transform.Find("RankGroup").AddComponent<RankGroup>();
            }

            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Passes the disable on to both icon caches.
            _iconList1.OnDisable();
            _iconList2.OnDisable();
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

        public override void RefreshUI()
        {
            if (_def != null)
            {
                // Equal bounds show a single rank; others show a range. Example: start 1, end 1
                // calls Init(1); start 4, end 10 calls InitTwo(4, 10).
                if (_def.end == _def.start)
                {
                    _rankGroup.Init(_def.start);
                }
                else
                {
                    _rankGroup.InitTwo(_def.start, _def.end);
                }
                RefreshGet();
            }
        }

        private void RefreshGet()
        {
            // Only the getList rewards are drawn, into the second grid; the first grid's children
            // are deactivated.
            RefreshList(_def.getList.list, _iconList2, _grid2, _sv2);
            NGUITools.SetActiveChildren(_grid1.gameObject, false);
        }


        /// <summary>
        /// Shows one icon per award, reusing cached icons by index and creating new ones under the
        /// grid when the cache is short. Example: 5 awards with 3 cached reuses 3 and creates 2; a
        /// later call with 2 awards hides indices 2 to 4.
        /// </summary>
        public static void RefreshList(List<AwardInfoDefinition> list, ListCache<CommonIcon> iconList, UIGrid grid, UIScrollView sv)
        {
            for (int i = 0; i < list.Count; i++)
            {
                AwardInfoDefinition def = list[i];
                CommonIcon icon = null;
                if (i < iconList.Count)
                {
                    icon = iconList[i];
                    icon.gameObject.SetActive(true);
                }
                else
                {
                    icon = GameObjectPoolManager.iconCache.AddComponent(grid.gameObject);
                    iconList.Add(icon);
                }

                // Each icon gets a TwoDragScrollView once, checked before adding so reused icons
                // are not given a second one.
                if (icon.transform.GetComponent<TwoDragScrollView>() == null)
                {
                    icon.transform.AddComponent<TwoDragScrollView>();
                }
                UIUtil.UpdateIconShow(icon, def.id, def.type, def.count, false, icon.gameObject);
            }

            var temp = iconList.GetList();
            // Extra cached icons are hidden, not removed, so a later longer list can reuse them;
            // null entries are skipped.
            for (int i = list.Count; i < temp.Count; i++)
            {
                if (temp[i] != null)
                {
                    temp[i].gameObject.SetActive(false);
                }
            }
            grid.Reposition();
            sv.ResetPosition();
        }

        public override void Start()
        {
        }
    }
}

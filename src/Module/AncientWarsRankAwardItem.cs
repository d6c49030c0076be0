/*
 * Acts as a loop scroll view cell for the rank-award tab and draws a rank badge plus the reward
 * icons of one prize definition. The scroll view calls Init with a HotfixCurrencyLoopBaseInfo that
 * carries the definition under "def", then calls RefreshUI to draw it. Icons are pooled in the
 * same way as in the honor items: taken from the shared icon cache on demand, kept in a ListCache,
 * and hidden when surplus. Here each icon gets a UIDragScrollView, so dragging an icon scrolls the
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class AncientWarsRankAwardItem : IGameHotFixLoopItemInterface
    {
        private RankGroup _rankGruop;
        private UIGrid _awardGrid;
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();

        private HotfixCurrencyLoopBaseInfo _baseInfo;
        private Defined.AncientWarsPrizeDefinition _def;

        public override void Awake()
        {
            Transform ts = gameObject.transform;
            _awardGrid = ts.Find("AwardGrid").GetComponent<UIGrid>();
            _rankGruop = ts.Find("RankGroup").AddComponent<RankGroup>();
        }

        public override void Init(object obj)
        {
            // Reset first, so a recycled cell whose info has no "def" entry skips drawing instead
            // of showing the previous definition.
            _def = null;
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object data;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out data))
            {
                _def = data as Defined.AncientWarsPrizeDefinition;
            }
        }

        public override void RefreshUI()
        {
            if (_def != null)
            {
                // Both param1 and param2 go to InitTwo, unlike the honor item, which shows param2
                // alone.
                _rankGruop.InitTwo((uint)_def.param1, (uint)_def.param2);
                List<Defined.AwardInfoDefinition> li = _def.getList.list;
                int i = 0;
                // i outlives the loop so the hide pass can start from it. For example, 2 awards
                // with 4 cached icons leave icons 2 and 3 hidden.
                for (; i < li.Count; i++)
                {
                    Defined.AwardInfoDefinition awardDef = li[i];
                    CommonIcon icon = null;
                    if (i < _iconList.Count)
                    {
                        icon = _iconList[i];
                        // Checked before adding, so a reused icon never carries two
                        // UIDragScrollView components.
                        if (icon.GetComponent<UIDragScrollView>() == null)
                        {
                            icon.AddComponent<UIDragScrollView>();
                        }
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon = App.Cache.GameObjectPoolManager.iconCache.AddComponent(_awardGrid.gameObject);
                        icon.AddComponent<UIDragScrollView>();
                        _iconList.Add(icon);
                    }
                    icon.SetSize(75, 75);
                    UIUtil.UpdateIcon(icon, awardDef.id, awardDef.type, awardDef.count, false, true, 75, icon.gameObject, 
                        Enums.TipsTriggerType.NoTrigger);
                }
                List<CommonIcon> list = _iconList.GetList();
                for (int c = i; c < list.Count; c++)
                {
                    if (list[c] != null)
                    {
                        list[c].gameObject.SetActive(false);
                    }
                }
                // The grid is laid out again after the show and hide passes so hidden icons leave
                // no gaps.
                _awardGrid.Reposition();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Passes the disable on to the icon cache when the cell goes inactive.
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

/*
 * Shows one honor-award entry: a rank badge taken from param2 and a grid of 75-pixel reward icons,
 * one icon per entry in the definition's award list. The first time an icon is needed it comes
 * from the shared icon pool, and it is kept in a ListCache for later refreshes; surplus icons are
 * hidden, not removed. Init is the entry point the owning group calls, and it redraws at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using static Dalnoro.Defined.AncientWarsDefined;

namespace Dalnoro.Module
{
    public class AncientWarsHonorAwardItem : IGameHotFixItemInterface
    {
        private RankGroup _rankGruop;
        private UIGrid _awardGrid;
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        private Defined.AncientWarsPrizeDefinition _def;

        public override void Awake()
        {
            _awardGrid = transform.Find("AwardGrid").GetComponent<UIGrid>();
            // The RankGroup component is added here, so Init, which draws through it, must not be
            // called before Awake.
            _rankGruop = transform.Find("RankGroup").AddComponent<RankGroup>();
        }

        public void Init(Defined.AncientWarsPrizeDefinition def)
        {
            _def = def;
            RefreshUI();
        }

        public void RefreshUI()
        {
            if (_def != null)
            {
                // Only param2 goes to the badge here; the owning group uses param1 for its camp
                // heading.
                _rankGruop.Init((uint)_def.param2);
                List<Defined.AwardInfoDefinition> li = _def.getList.list;
                int i = 0;
                for (; i < li.Count; i++)
                {
                    Defined.AwardInfoDefinition awardDef = li[i];
                    CommonIcon icon = null;
                    if (i < _iconList.Count)
                    {
                        icon = _iconList[i];
                        // Checked before adding, so a reused icon never ends up with two
                        // TwoDragScrollView components.
                        if (icon.GetComponent<TwoDragScrollView>() == null)
                        {
                            icon.AddComponent<TwoDragScrollView>();
                        }
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon = App.Cache.GameObjectPoolManager.iconCache.AddComponent(_awardGrid.gameObject);
                        icon.AddComponent<TwoDragScrollView>();
                        _iconList.Add(icon);
                    }
                    icon.SetSize(75, 75);
                    UIUtil.UpdateIcon(icon, awardDef.id, awardDef.type, awardDef.count, false, true, 75, icon.gameObject, Enums.TipsTriggerType.NoTrigger);
                }
                // The hide pass walks the cache's underlying list from the first unused index and
                // skips null slots.
                List<CommonIcon> list = _iconList.GetList();
                for (int c = i; c < list.Count; c++)
                {
                    if (list[c] != null)
                    {
                        list[c].gameObject.SetActive(false);
                    }
                }
                _awardGrid.Reposition();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // When the item goes inactive, the cached icons are handed to ListCache's own disable
            // handling.
            _iconList.OnDisable();
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}

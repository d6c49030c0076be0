/*
 * Renders one gear prize row. Init takes the GearPrizeDefinition stored under "def", and RefreshUI
 * titles the row by prize type and fills up to four reward icons. Icons come from a ListCache that
 * grows on demand and is never shrunk here. Icons past the shown awards are hidden, and OnDisable
 * passes the disable call to the cache.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{

    public class GearAwardItem : IGameHotFixLoopItemInterface
    {
        private ListCache<CommonIcon> _iconCache = new ListCache<CommonIcon>();

        public HotfixCurrencyLoopBaseInfo baseInfo;

        GearPrizeDefinition _def;

        /// <summary>
        /// Cap on icons per row; for example, 6 awards show only the first 4.
        /// </summary>
        int ItemMax = 4;

        private UILabel _nameLabel;

        private UIGrid _grid;


        public override void Awake()
        {
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj)
        {
            // Reset first, so a reused row whose data has no "def" draws nothing.
            _def = null;
            baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object defObj;
            if (baseInfo.hotfixExtendedDict != null && baseInfo.hotfixExtendedDict.TryGetValue("def", out defObj))
            {
                _def = defObj as GearPrizeDefinition;
            }
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            _iconCache.OnDisable();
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
            if (_def == null)
            {
                return;
            }

            // There are three title forms. First-clear prizes get a fixed text, and rank prizes
            // get a rank or rank range. Any other type shows the score threshold held in minLimit.
            if (_def.type == GearPrizeDefined.FirstPrize)
            {
                _nameLabel.text = LangDefined.GetText("首通奖励");
            }
            else if (_def.type == GearPrizeDefined.RankPrize)
            {
                // Equal limits name a single rank: limits 3 and 3 use the single-rank format with
                // 3, while 4 and 10 use the range format.
                if (_def.minLimit == _def.maxLimit)
                {
                    _nameLabel.text = string.Format(LangDefined.GetText("第{0}名"), _def.minLimit);
                }
                else
                {
                    // A maxLimit above 9999999 is shown open-ended, as minLimit followed by "+".
                    if (_def.maxLimit > 9999999)
                    {
                        _nameLabel.text = string.Format(LangDefined.GetText("{0}+名"), _def.minLimit);
                    }
                    else
                    {
                        _nameLabel.text = string.Format(LangDefined.GetText("{0}~{1}名"), _def.minLimit, _def.maxLimit);
                    }
                }

            }
            else
            {
                _nameLabel.text = string.Format(LangDefined.GetText("{0}积分"), _def.minLimit);
            }

            // Counts the icons filled so far; the hide loop below starts from it.
            int iconIndex = 0;

            //Icon
            List<AwardInfoDefinition> awardInfos = _def.prizeList.list;
            int showCount = Math.Min(ItemMax, awardInfos.Count);
            for (int i = 0; i < showCount; i++)
            {
                AwardInfoDefinition awardInfo = awardInfos[i];

                CommonIcon icon = null;
                // The cache grows one icon at a time, only when the filled count reaches its size.
                // With 2 cached icons and 4 awards, two icons are added.
                if (iconIndex >= _iconCache.Count)
                {
                    // Under an inactive grid, no icons are created and the remaining awards are
                    // skipped for this refresh.
                    if (!_grid.gameObject.activeInHierarchy)
                    {
                        break;
                    }
                    CommonIcon newIcon = _iconCache.Get(_grid.gameObject);
                    _iconCache.Add(newIcon);
                }
                icon = _iconCache[iconIndex];
                if (icon.GetComponent<UIDragScrollView>() == null)
                {
                    icon.AddComponent<UIDragScrollView>();
                }
                icon.gameObject.SetActive(true);
                UIUtil.UpdateIconShow(icon, awardInfo.id, awardInfo.type, awardInfo.count, false,
                    icon.gameObject, TipsTriggerType.Tap, 2);
                icon.SetGetNum(awardInfo.count);
                iconIndex++;
            }

            List<CommonIcon> icons = _iconCache.GetList();
            // Hides leftovers from an earlier, longer list; with 4 cached icons and 2 filled,
            // indices 2 and 3 are hidden.
            for (int i = iconIndex; i < icons.Count; i++)
            {
                if (icons[i] != null)
                {
                    icons[i].gameObject.SetActive(false);
                }
            }

            // Repositioned after hiding, so the layout matches the visible icons.
            _grid.Reposition();
        }

        public override void Start()
        {

        }
    }
}

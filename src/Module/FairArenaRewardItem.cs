/*
 * Fills one entry of a looping fair arena reward list with a name label and a scrolling row of
 * item icons. Init reads a "def" entry from the HotfixCurrencyLoopBaseInfo dictionary, which is
 * either a rank prize or a first prize definition. RefreshUI then draws whichever of the two was
 * set. Icons are kept in _iconList and reused across refreshes, and extra ones are hidden instead
 * of destroyed.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FairArenaRewardItem : IGameHotFixLoopItemInterface
    {
        UIScrollView _sv;
        UIGrid _grid;
        HotfixCurrencyLoopBaseInfo _baseInfo;
        FairArenaRankPrizeDefinition _def;
        FairArenaFirstPrizeDefinition _firstDef;
        UILabel _nameLabel;

        /// <summary>
        /// Icons created for this entry, matched by index to the reward arrays.
        /// </summary>
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);

        public override void Awake()
        {
            var trans = gameObject.transform;
            _sv = trans.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            UIUtil.UpdatePanelOrder(_sv.GetComponent<UIPanel>(), 1);
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // Both definitions are cleared first, so a reused entry whose new data has no "def"
            // draws neither.
            _def = null;
            _firstDef = null;
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            object def;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("def", out def))
            {
                // Anything that is not a rank prize definition goes through an as-cast to
                // FairArenaFirstPrizeDefinition, so an unrelated type leaves _firstDef null.
                if (def is FairArenaRankPrizeDefinition)
                {
                    _def = (def as FairArenaRankPrizeDefinition);
                }
                else
                {
                    _firstDef = (def as FairArenaFirstPrizeDefinition);
                }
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

        public override void RefreshUI()
        {
            if (_def != null)
            {
                // Only type 1 rank prizes set the name, using param as a level id. Other types
                // keep whatever text the label already had.
                if (_def.type == 1)
                {
                    var levelDef = FairArenaDefined.GetInstance().GetLevelDef(_def.param);
                    if (levelDef != null)
                    {
                        _nameLabel.text = levelDef.describe;
                    }
                }
                
                RefreshList(_def.itemIds, _def.itemCnts);
            }
            else if (_firstDef != null)
            {
                // First prizes take their name from the level definition found by rankId.
                var levelDef = FairArenaDefined.GetInstance().GetLevelDef(_firstDef.rankId);
                if (levelDef != null)
                {
                    _nameLabel.text = levelDef.describe;
                }
                RefreshList(_firstDef.itemIds, _firstDef.itemCnts);
            }
        }

        void RefreshList(uint[] itemIds, uint[] itemCnts)
        {
            // shownCount stays 0 when either array is null, so the loop below hides every cached
            // icon.
            var shownCount = 0;
            if (itemIds != null && itemCnts != null)
            {
                shownCount = itemIds.Length;
                for (int i = 0; i < itemIds.Length; i++)
                {
                    CommonIcon item;
                    if (i < _iconList.Count)
                    {
                        item = _iconList[i];
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(item);
                    }
                    // These settings are applied again on every refresh because reused icons come
                    // back from _iconList.
                    item.SetSize(75, 75, false);
                    item.isTrigger = true;
                    item.AddComponent<TwoDragScrollView>();
                    item.Init(ItemType.ITEM, itemIds[i]);
                    // Tapping the icon opens the item tips for this item id.
                    TipsManager.RegisterClick(nameof(ItemTipsSkin), item.gameObject, TipsViewAttachType.FULL_MATCH_FOR_ITEM, itemIds[i]);
                    // Counts are matched to ids by index. With 3 ids and 2 counts, the third icon
                    // shows no number.
                    if (i < itemCnts.Length)
                    {
                        item.numLabel = TextUtil.ShowGetNum((long)itemCnts[i]);
                    }
                    else
                    {
                        item.numLabel = string.Empty;
                    }
                }
            }

            for (int i = shownCount; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }

            // After the content changes, the grid is laid out again and the scroll position is
            // reset to the start.
            _grid.Reposition();
            _sv.ResetPosition();
        }

        public override void Start()
        {
           
        }
    }
}

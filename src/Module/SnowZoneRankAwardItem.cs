/*
 * Renders one row of a recycled list that shows the rewards for a range of ranks. Init takes a
 * SnowZoneRankDefinition from the row info's "def" entry, and RefreshUI then shows the start–end
 * ranks through RankGroup. RefreshUI also fills the grid with one reward icon per definition
 * entry, reusing earlier icons and hiding the extras. Init has to run before RefreshUI for new
 * data to appear.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    public class SnowZoneRankAwardItem : IGameHotFixLoopItemInterface
    {
        private RankGroup _rankGroup;

        private UIScrollView _sv;
        private UIGrid _grid;
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        private SnowZoneRankDefinition _def;
        private HotfixCurrencyLoopBaseInfo _info;

        public override void Awake()
        {
            Transform trans = gameObject.transform;
            _sv = trans.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = trans.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _rankGroup = trans.Find("RankGroup").AddComponent<RankGroup>();
        }

        public override void Init(object obj)
        {
            _info = obj as HotfixCurrencyLoopBaseInfo;
            object data;
            // If the key is missing or holds another type, _def keeps whatever the previous Init
            // left, so a recycled row can show its old data.
            if (_info.hotfixExtendedDict.TryGetValue("def", out data))
            {
                _def = data as SnowZoneRankDefinition;
            }
        }

        public override void RefreshUI()
        {
            if (_def != null)
            {
                _rankGroup.InitTwo(_def.start, _def.end);
                int count = _def.itemList.list.Count;
                // The cap applies only when the ScrollView child had no UIScrollView. For example,
                // with 8 rewards and no scroll view, only the first SnowZoneAwardItem.MaxNum (5)
                // icons are set up.
                if (count > SnowZoneAwardItem.MaxNum && _sv == null)
                {
                    count = SnowZoneAwardItem.MaxNum;
                }
                // The first icons already in the cache are reactivated and reused; icons beyond
                // that are taken from the shared icon pool, parented under the grid, and cached
                // for later refreshes.
                for (int i = 0; i < count; i++)
                {
                    AwardInfoDefinition sub = _def.itemList.list[i];
                    CommonIcon res = null;
                    if (i < _iconList.Count)
                    {
                        res = _iconList[i];
                        res.gameObject.SetActive(true);
                    }
                    else
                    {
                        res = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(res);
                    }
                    res.SetSize(80, 80);
                    res.AddComponent<TwoDragScrollView>();
                    UIUtil.UpdateIconShow(res, sub.id, sub.type, sub.count, false, res.gameObject, TipsTriggerType.ShowByClick, 2);
                }
                // Deactivates cached icons left over from a longer reward list drawn earlier in
                // this row.
                for (int i = _def.itemList.list.Count; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }
                // The grid is repositioned after the icon set changes; the scroll view, when
                // present, is then moved back to its start.
                _grid.Reposition();
                if (_sv != null)
                {
                    _sv.ResetPosition();
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Hands the cached icons to ListCache's own disable handling when the row leaves view.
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

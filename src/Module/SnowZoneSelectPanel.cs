/*
 * Holds three recycled-list row types for stage rewards that share one flow. Init reads a
 * SnowZoneDefinition from the row info's "def" entry. RefreshUI writes the stage label from a
 * localized format filled with levelId, then lays out one icon per reward, reusing cached icons
 * and hiding the rest. The rows differ only in the reward list they read: firstList,
 * eternalFirstList or itemList. SnowZoneAwardItem.MaxNum caps the icon count for every row that
 * has no scroll view.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    /// <summary>
    /// Row showing a stage's firstList rewards.
    /// </summary>
    public class SnowZoneFristAwardItem : IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;

        private UIScrollView _sv;
        private UIGrid _grid;
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        private GameObject _getButton;
        private GameObject _getedButton;
        private SnowZoneDefinition _def;

        private HotfixCurrencyLoopBaseInfo _info;

        public override void Awake()
        {
            Transform trans = gameObject.transform;
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _sv = trans.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = trans.Find("ScrollView/Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj)
        {
            _info = obj as HotfixCurrencyLoopBaseInfo;
            object data;
            // A missing or mistyped "def" leaves the earlier _def in place, so a recycled row
            // keeps its last stage.
            if (_info.hotfixExtendedDict.TryGetValue("def", out data))
            {
                _def = data as SnowZoneDefinition;
            }
        }

        public override void RefreshUI()
        {
            if (_def != null)
            {
                // The label text is a localized format string with levelId substituted into {0}.
                _nameLabel.text = string.Format(LangDefined.GetText("第{0}关"), _def.levelId);
                int count = _def.firstList.list.Count;
                // Only rows without a UIScrollView are capped. For example, 7 rewards become 5
                // icons, while a scrolling row shows all 7.
                if (count > SnowZoneAwardItem.MaxNum && _sv == null)
                {
                    count = SnowZoneAwardItem.MaxNum;
                }
                // Cached icons are reused in order; each index past the cache gets a new pooled
                // icon under the grid, which joins the cache.
                for (int i = 0; i < count; i++)
                {
                    AwardInfoDefinition sub = _def.firstList.list[i];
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
                    UIUtil.UpdateIconShow(res, sub.id, sub.type, sub.count, false, res.gameObject, Enums.TipsTriggerType.ShowByClick, 2);
                }
                // Hides cached icons beyond this stage's reward count that were created for an
                // earlier, longer list.
                for (int i = _def.firstList.list.Count; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }
                // Re-lays out the grid, then resets the scroll view when there is one.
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
            // Icons stay cached between refreshes; when the row is disabled they go through
            // ListCache's disable handling.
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

    /// <summary>
    /// Row showing a stage's eternalFirstList rewards, built the same way as the firstList row.
    /// </summary>
    public class SnowZoneEXAwardItem : IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;

        private UIScrollView _sv;
        private UIGrid _grid;
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        private GameObject _getButton;
        private GameObject _getedButton;
        private SnowZoneDefinition _def;

        private HotfixCurrencyLoopBaseInfo _info;

        public override void Awake()
        {
            Transform trans = gameObject.transform;
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _sv = trans.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = trans.Find("ScrollView/Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj)
        {
            _info = obj as HotfixCurrencyLoopBaseInfo;
            object data;
            if (_info.hotfixExtendedDict.TryGetValue("def", out data))
            {
                // If "def" is absent, RefreshUI reuses the previous definition, or draws nothing
                // when there never was one.
                _def = data as SnowZoneDefinition;
            }
        }

        public override void RefreshUI()
        {
            if (_def != null)
            {
                _nameLabel.text = string.Format(LangDefined.GetText("第{0}关"), _def.levelId);
                // The count is capped at SnowZoneAwardItem.MaxNum only when the row lacks a scroll
                // view; otherwise every entry gets an icon.
                int count = _def.eternalFirstList.list.Count;
                if (count > SnowZoneAwardItem.MaxNum && _sv == null)
                {
                    count = SnowZoneAwardItem.MaxNum;
                }
                for (int i = 0; i < count; i++)
                {
                    AwardInfoDefinition sub = _def.eternalFirstList.list[i];
                    CommonIcon res = null;
                    if (i < _iconList.Count)
                    {
                        res = _iconList[i];
                        res.gameObject.SetActive(true);
                    }
                    else
                    {
                        // A new icon comes from GameObjectPoolManager.iconCache and is kept in
                        // _iconList, so later refreshes reuse it.
                        res = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(res);
                    }
                    res.SetSize(80, 80);
                    res.AddComponent<TwoDragScrollView>();
                    UIUtil.UpdateIconShow(res, sub.id, sub.type, sub.count, false, res.gameObject, Enums.TipsTriggerType.ShowByClick, 2);
                }
                // Leftover icons from a longer earlier list are deactivated rather than destroyed.
                for (int i = _def.eternalFirstList.list.Count; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }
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

    /// <summary>
    /// Row showing a stage's itemList rewards; it also owns the MaxNum cap read by the other reward
    /// rows.
    /// </summary>
    public class SnowZoneAwardItem : IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;

        private UIScrollView _sv;
        private UIGrid _grid;
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        private SnowZoneDefinition _def;
        private HotfixCurrencyLoopBaseInfo _info;

        /// <summary>
        /// Public and static, so one change affects every reward row that reads it, including the
        /// rank row.
        /// </summary>
        public static int MaxNum = 5;

        public override void Awake()
        {
            Transform trans = gameObject.transform;
            _nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            _sv = trans.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = trans.Find("ScrollView/Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj)
        {
            _info = obj as HotfixCurrencyLoopBaseInfo;
            object data;
            if (_info.hotfixExtendedDict.TryGetValue("def", out data))
            {
                // Only a SnowZoneDefinition is accepted; another type sets _def to null, and
                // RefreshUI then leaves the row unchanged.
                _def = data as SnowZoneDefinition;
            }
        }

        public override void RefreshUI()
        {
            if (_def != null)
            {
                _nameLabel.text = string.Format(LangDefined.GetText("第{0}关"), _def.levelId);
                // The count drops to MaxNum only when _sv is null. For example, 6 rewards with no
                // scroll view set up 5 icons.
                int count = _def.itemList.list.Count;
                if (count > MaxNum && _sv == null)
                {
                    count = MaxNum;
                }
                for (int i = 0; i < count; i++)
                {
                    AwardInfoDefinition sub = _def.itemList.list[i];
                    CommonIcon res = null;
                    // An existing cached icon is re-shown; otherwise a pooled icon is attached to
                    // the grid and cached.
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
                    // Each icon is sized to 80 by 80 and shows its tip on click.
                    res.SetSize(80, 80);
                    res.AddComponent<TwoDragScrollView>();
                    UIUtil.UpdateIconShow(res, sub.id, sub.type, sub.count, false, res.gameObject, Enums.TipsTriggerType.ShowByClick, 2);
                }
                // Hiding starts at the full list length, so it only deactivates icons cached from
                // earlier, longer lists.
                for (int i = _def.itemList.list.Count; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }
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
            // Cached icons are handled by ListCache when this row is disabled.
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

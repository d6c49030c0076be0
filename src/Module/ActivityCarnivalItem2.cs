/*
 * Displays one row of a carnival reward list as two ActivityCarnivalSubItem2 panels: Awake
 * attaches them to the children Item0 (normal) and Item1 (marked super). Init reads the row's
 * extended dictionary under "def", "normalInfo" and "superInfo", the keys
 * ActivityCarnivalPanel2.RefreshList writes. RefreshUI then hands each info that is present, with
 * the shared definition, to its panel. Awake must run first, then Init, then RefreshUI.
 */
namespace Dalnoro.Module
{
    public class ActivityCarnivalItem2: Dalnoro.Hotfix.IGameHotFixLoopItemInterface
    {
        private Defined.ActivityCarnivalDefinition _def;
        private App.Activity.PilePrizeInfo _normalInfo;
        private App.Activity.PilePrizeInfo _superInfo;
        private ActivityCarnivalSubItem2 _normalItem;
        private ActivityCarnivalSubItem2 _superItem;

        public override void Awake()
        {
            // Each child gets a HotfixItem set up by the sub-item's type name, and the
            // HotfixItem's panel, cast to ActivityCarnivalSubItem2, is the panel this row drives.
            HotfixItem hotfixItem = gameObject.transform.Find("Item0").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(ActivityCarnivalSubItem2).Name);
            _normalItem = hotfixItem.panel as ActivityCarnivalSubItem2;
            hotfixItem = gameObject.transform.Find("Item1").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(ActivityCarnivalSubItem2).Name);
            _superItem = hotfixItem.panel as ActivityCarnivalSubItem2;
            // The flag is set in Awake, before any Init reaches the panel, so its RefreshStep
            // takes the privilege-lock branch.
            _superItem.super = true;
        }

        public override void Init(object obj)
        {
            App.UI.HotfixCurrencyLoopBaseInfo info = obj as App.UI.HotfixCurrencyLoopBaseInfo;
            // All three fields are cleared first, so a missing key, or a value of another type,
            // leaves null instead of data from an earlier call.
            _normalInfo = null;
            _superInfo = null;
            _def = null;
            if (info.hotfixExtendedDict != null)
            {
                object objVal;
                if (info.hotfixExtendedDict.TryGetValue("def", out objVal))
                {
                    _def = objVal as Defined.ActivityCarnivalDefinition;
                }
                if (info.hotfixExtendedDict.TryGetValue("normalInfo", out objVal))
                {
                    _normalInfo = objVal as App.Activity.PilePrizeInfo;
                }
                if (info.hotfixExtendedDict.TryGetValue("superInfo", out objVal))
                {
                    _superInfo = objVal as App.Activity.PilePrizeInfo;
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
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
            // When Init left an info null, its panel is not re-initialised and keeps what it last
            // showed.
            if (_normalInfo != null)
            {
                _normalItem.Init(_normalInfo, _def);
            }
            if (_superInfo != null)
            {
                _superItem.Init(_superInfo, _def);
            }
        }

        public override void Start()
        {
        }
    }
}

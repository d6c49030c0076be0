/*
 * Displays one reward row through two ActivityCarnivalSubItem3 panels, each showing a single award
 * icon: Awake attaches them to Item0 and Item1 and marks the second as super. Init copies the
 * definition and the normal and super PilePrizeInfo out of the row's extended dictionary under
 * "def", "normalInfo" and "superInfo". RefreshUI passes each info that is present, with the
 * definition, to its panel. The calls are expected in the order Awake, Init, RefreshUI.
 */
namespace Dalnoro.Module
{
    public class ActivityCarnivalItem3 : Dalnoro.Hotfix.IGameHotFixLoopItemInterface
    {
        private Defined.ActivityCarnivalDefinition _def;
        private App.Activity.PilePrizeInfo _normalInfo;
        private App.Activity.PilePrizeInfo _superInfo;
        private ActivityCarnivalSubItem3 _normalItem;
        private ActivityCarnivalSubItem3 _superItem;

        public override void Awake()
        {
            HotfixItem hotfixItem = gameObject.transform.Find("Item0").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(ActivityCarnivalSubItem3).Name);
            _normalItem = hotfixItem.panel as ActivityCarnivalSubItem3;
            hotfixItem = gameObject.transform.Find("Item1").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(ActivityCarnivalSubItem3).Name);
            _superItem = hotfixItem.panel as ActivityCarnivalSubItem3;
            // The flag is set before the panel's first Init, so RefreshStep treats Item1 as the
            // locked super version until the privilege opens.
            _superItem.super = true;
        }

        public override void Init(object obj)
        {
            App.UI.HotfixCurrencyLoopBaseInfo info = obj as App.UI.HotfixCurrencyLoopBaseInfo;
            // Resetting first means that a dictionary without a key, or with a value of another
            // type, leaves that field null for RefreshUI.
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
            // A null info leaves its panel untouched, so the panel goes on showing whatever it was
            // last given.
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

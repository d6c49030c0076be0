/*
 * Draws one entry of the select-hero loop list. Init accepts a loop info whose "def" entry is an
 * ActivityGhostGachaGroupDefintion, and Refresh shows that unit's icon and name. OnItemSelected
 * passes the list's selection flag to the icon.
 */
using Qingame;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    class SelectHeroItem : Hotfix.IGameHotFixLoopItemInterface
    {
        private ActivityGhostGachaGroupDefintion _def;

        private CommonIcon _icon;

        private UILabel _label;

        public override void Awake()
        {
            _label = gameObject.transform.Find("Label").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<CommonIcon>(gameObject.transform.Find("Icon"));
            _icon.SetSize(80, 80, false);
        }

        public override void Init(object obj)
        {
            if (obj != null)
            {
                var loopInfo = obj as HotfixCurrencyLoopBaseInfo;
                // Anything else, whether null, another type or a missing "def" key, keeps the
                // previous definition and display.
                if (loopInfo != null && loopInfo.hotfixExtendedDict.TryGetValue("def", out object defObj) && defObj is ActivityGhostGachaGroupDefintion)
                {
                    _def = defObj as ActivityGhostGachaGroupDefintion;
                    Refresh();
                }
            }
        }

        private void Refresh()
        {
            // The unit definition is looked up by unitId, and its name is then read directly.
            var unitDef = UnitDefined.GetInstance().GetUnitDefinition(_def.unitId);
            _icon.Init(unitDef);
            // Clears the icon's number label so no count appears under the hero.
            _icon.numLabel = "";
            _label.text = unitDef.name;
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
            // Selection is shown only through the icon's own flag.
            _icon.isSelect = flag;
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
        }

        public override void Start()
        {
        }
    }
}

/*
 * Shows one fight event as a buff icon. Init stores the definition, loads its icon from the
 * ThreeWorldEvent asset path and registers a hover tooltip with its description. OnDisable
 * unregisters that tooltip from the same game object.
 */
using UnityEngine;

using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Utils;
using Dalnoro.App.Property;

using Dalnoro.Defined;
using Dalnoro.Enums;

using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class TaixuMirageFightBuff : IGameHotFixItemInterface
    {
        private IconLoad _icon;
        private TaixuMirageEventDefinition _def;

        public override void Awake()
        {
            // Init depends on Awake having run, because the icon loader it calls is created here.
            _icon = transform.AddComponent<IconLoad>();
        }

        public void Init(TaixuMirageEventDefinition def)
        {
            _def = def;
            // A null definition is still stored, but it loads no icon and registers no tooltip.
            if (_def != null)
            {
                _icon.Init(HotfixAssetChildPath.ThreeWorldEvent, _def.icon);
                TipsManager.Register(TipsTriggerType.Hover, "ToolTipsSkin", gameObject, 4, _def.des);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            TipsManager.UnRegister(gameObject);
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }

}

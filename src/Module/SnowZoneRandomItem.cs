/*
 * Shows one random-choice option. Init stores its type byte, which SnowZoneRandomPanel reads on
 * click to choose the panel to open, and fills the name and description labels from a text
 * definition.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 随机因子单个按钮
    /// </summary>
    public class SnowZoneRandomItem : IGameHotFixItemInterface
    {
        private IconLoad _icon;
        private UILabel _nameLabel;
        private UILabel _desLabel;

        //按钮类型
        public byte type;

        public override void Awake()
        {
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public void Init(byte type, TextDefinition textIn)
        {
            // Stored publicly so the click handler can route by it without holding other state.
            this.type = type;

            TextDefinition textDef = textIn;
            // A null definition leaves both labels with their previous text.
            if(textDef != null)
            {
                _nameLabel.text = textDef.title;
                _desLabel.text = textDef.text;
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

        public override void Start()
        {
        }

        
    }
}

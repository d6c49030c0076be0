/*
 * Renders one cell of the gear skill picker list. Init pulls the GearSkillDefinition stored under
 * the "def" key of the cell's data, and RefreshUI draws its icon, name and selection marker. The
 * marker compares against the static GearSkillSelectPanel.selectId, so the panel moves the
 * highlight by setting that id and redrawing every cell.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module {
    public class GearSkillSelectItem : IGameHotFixLoopItemInterface {
        public HotfixCurrencyLoopBaseInfo baseInfo;
        private GearSkillDefinition _def;
        public GearSkillDefinition def {
            get { return _def; }
        }
        private UILabel _nameLabel;
        private IconLoad _icon;
        private GameObject _select;

        public override void Awake() {
            _nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            _select = gameObject.transform.Find("Select").gameObject;
        }

        /// <summary>
        /// _def is cleared first so a recycled cell whose new data lacks a "def" entry does not
        /// keep showing the previous skill.
        /// </summary>
        public override void Init(object obj) {
            _def = null;
            baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (baseInfo.hotfixExtendedDict != null && baseInfo.hotfixExtendedDict.TryGetValue("def", out object o)) {
                _def = o as GearSkillDefinition;
            }
        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
            TipsManager.UnRegister(gameObject);
        }

        public override void OnEnable() {
        }

        public override void OnItemSelected(bool flag) {

        }

        public override void PlayStartTween(float delay, float time) {
        }

        public override void RefreshUI() {
            if (null == _def) {
                return;
            }

            if (_icon == null) {
                _icon = gameObject.transform.Find("Icon").AddComponent<IconLoad>();
            }
            // The skill id is looked up as an item id; when no item matches, the icon and
            // long-press tip are skipped but the name and marker still refresh.
            ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(_def.id);
            if (itemDef != null) {
                TipsManager.RegisterLongPress("ItemTipsSkin", gameObject, 2, itemDef);
                _icon.Init("Icon/Prop", itemDef.iconId);
            }
            _nameLabel.text = _def.name;
            _select.SetActive(_def.id == GearSkillSelectPanel.selectId);
        }

        public override void Start() {
        }
    }
}

/*
 * Displays one skill: its progress as level over the number of definition steps, plus the first
 * step's icon and name. It can also set an optional toggle from whether the skill is unlocked.
 * SnowZoneSkillPos pairs a slot transform with the item placed there.
 */
using Dalnoro.App.Property;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module {
    public class SnowZoneSkillPos {
        public Transform tf;
        public SnowZoneSkillItem item;
    }
    /// <summary>
    /// 雪区，技能item
    /// </summary>
    public class SnowZoneSkillItem : IGameHotFixItemInterface {
        GameObject _select;
        IconLoad _icon;
        UILabel _stepLabel;
        UILabel _nameLabel;
        /// <summary>
        /// Set by Init and read by RefreshUI, so RefreshUI needs Init to have run first.
        /// </summary>
        public SnowZoneSkillInfo info;
        /// <summary>
        /// Optional and set from outside; when it is present, RefreshUI selects it only for level
        /// above 0.
        /// </summary>
        public ToggleButton openToggle;

        public override void Awake() {
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
            _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();
            _select = transform.Find("Select").gameObject;
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Init always clears the selection marker, so a reused item starts unselected.
        /// </summary>
        public void Init(SnowZoneSkillInfo info) {
            this.info = info;
            RefreshUI();
            _select.SetActive(false);
        }

        public void RefreshUI() {
            // A skill at level 2 with 5 steps shows "2/5". With no steps, only this label changes,
            // and the icon, name and toggle keep their earlier values.
            _stepLabel.text = info.level.ToString() + "/" + info.defList.Count.ToString();
            if(info.defList.Count > 0) {
                var def = info.defList[0];
                if(openToggle != null) {
                    if(info.level > 0) {
                        openToggle.selected = true;
                    } else {
                        openToggle.selected = false;
                    }
                }
                // The icon and name always come from the first step, whatever the current level
                // is.
                _icon.Init(HotfixAssetChildPath.IconSnowZone, def.iconId);
                _nameLabel.text = def.name;
            }
        }

        public override void OnDestory() {

        }

        public override void OnDisable() {

        }

        public override void OnEnable() {

        }

        public override void Start() {

        }

        public void Select(bool v) {
            _select.SetActive(v);
        }
    }
}

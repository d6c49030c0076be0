/*
 * Shows one slot of a character-guess activity. Awake caches the child widgets, Init fills the
 * slot from a definition and an index, and a click reports that index back through onClick. The
 * index is checked first against the definition's hero ids, which show a unit icon, then against
 * its character keys, which show localized text. Any other index shows the unknown placeholder.
 * The click handler is attached in OnEnable and detached in OnDisable, so it only works while the
 * object is active.
 */
using UnityEngine;
using Qingame.Utils;
using System;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro;
using Dalnoro.App.User;

namespace Dalnoro.Module
{
    public class ActivityCharGuessItem : IGameHotFixItemInterface
    {
        #region Cached Components

        public ToggleButton _select;
        public Transform _selectStateFlag;
        public UILabel _desLabel;
        public IconLoad _icon;
        public Transform _unknow;
        #endregion

        public ActivityCharGuessDefinition _def;
        public int _idx;
        /// <summary>
        /// Receives this slot's _idx, and is called only when a definition has been set.
        /// </summary>
        public Action<int> onClick;

        #region Life Cycle

        public override void Awake()
        {
            _desLabel = transform.Find("_charLabel").GetComponent<UILabel>();
            _select = transform.GetComponent<ToggleButton>();
            _selectStateFlag = transform.Find("Selected");
            _unknow = transform.Find("unknow");
        }

        /// <summary>
        /// Short form for a slot with no selection marks: it passes false for both selection flags.
        /// </summary>
        public void Init(ActivityCharGuessDefinition def, int idx)
        {
            if (_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<IconLoad>();
            }

            this.Init(def, idx, false, false);
        }

        /// <summary>
        /// chooseState sets the toggle's selected state and realChosseState shows the separate
        /// Selected marker; a null def forces both off. The first call to either overload adds the
        /// icon component, and later calls reuse it.
        /// </summary>
        public void Init(ActivityCharGuessDefinition def, int idx, bool chooseState, bool realChosseState)
        {

            if (_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<IconLoad>();
            }

            _def = def;
            _idx = idx;

            // Hero ids win over chars: with heroIds of length 3 and idx 1, the hero branch runs
            // even if chars also has an entry at 1. A negative idx, or one past both arrays, falls
            // to the placeholder branch.
            if (idx >= 0 && def != null && def.heroIds != null && idx < def.heroIds.Length)
            {
                _desLabel.text = "";
                // If no unit or rank-up definition is found, the icon keeps what it showed before,
                // because Clear is not called on this path.
                UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(def.heroIds[idx]);
                if(unitDef != null){
                    HeroRankUpDefinition heroRankEffectDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(unitDef.id, unitDef.rank);
                    if(heroRankEffectDef != null){
                        _icon.Init("Icon/Unit", heroRankEffectDef.iconId);
                    }
                }
                _unknow.gameObject.SetActive(false);
            }
            else if (idx >= 0 && def != null && def.chars != null && idx < def.chars.Length)
            {
                _desLabel.text = LangDefined.GetText(def.chars[idx]);
                _unknow.gameObject.SetActive(false);
                _icon.Clear();
            }
            else
            {
                _desLabel.text = "";
                _unknow.gameObject.SetActive(true);
                _icon.Clear();
            }

            if (def != null)
            {
                _selectStateFlag.gameObject.SetActive(realChosseState);
                _select.selected = chooseState;
            }
            else
            {
                    _selectStateFlag.gameObject.SetActive(false);
                    _select.selected = false;
            }
        }

        #endregion

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Adding the handler in OnEnable and removing it here keeps exactly one handler subscribed
        /// across repeated activation.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickThis;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickThis;
        }

        public override void Start()
        {
        }

        private void OnClickThis(GameObject go)
        {
            // A slot initialized with a null definition ignores clicks.
            if (_def != null)
            {
                onClick?.Invoke(_idx);
            }
        }
    }
}

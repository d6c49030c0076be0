/*
 * One owned gear skill entry showing icon, name and the count left after the gear team's use. Init
 * registers item tips and loads the icon from the matching ItemDefinition. Counts update through
 * its own filtered OnCountChange or through the parent calling RefreshNum.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearMainSkillItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _numLabel;
        private IconLoad _icon;
        private GearSkillDefinition _def;
        public override void Awake()
        {
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        }

        public void Init(GearSkillDefinition def, long num)
        {
            _def = def;
            if (_icon == null)
            {
                // IconLoad is added to the Icon child once, on the first Init.
                _icon = transform.Find("Icon").AddComponent<IconLoad>();
            }
            if (_def != null)
            {
                ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(_def.id);
                // Tips and icon need a matching item definition. The name and number are set even
                // when none is found.
                if (itemDef != null)
                {
                    TipsManager.RegisterClick("ItemTipsSkin", gameObject, 2, itemDef);
                    _icon.Init("Icon/Prop", itemDef.iconId);
                }

                _nameLabel.text = def.name;
                RefreshNum(num);
            }
        }

        /// <summary>
        /// Shows owned minus used, with used capped at owned so the label never goes below zero.
        /// Example: owned 5 and used 2 shows 3, while owned 3 and used 5 shows 0.
        /// </summary>
        private void RefreshNum(long num)
        {
            uint useCount = GearManager.GetUseSkillCount(_def.id);
            if (useCount > num)
            {
                useCount = (uint)num;
            }
            _numLabel.text = (num - useCount).ToString();
        }

        /// <summary>
        /// Public overload used by GearMainSkillGroup. It reads the current count again and does
        /// nothing before Init has set _def.
        /// </summary>
        public void RefreshNum()
        {
            if (_def != null)
            {
                RefreshNum(ItemManager.GetItemCount(_def.id));
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            TipsManager.UnRegister(gameObject);
            ItemManager.OnCountChange -= OnCountChange;
        }

        public override void OnEnable()
        {
            ItemManager.OnCountChange += OnCountChange;
        }

        /// <summary>
        /// Only reacts to changes for this entry's own skill item id.
        /// </summary>
        private void OnCountChange(uint id, long arg2)
        {
            if (_def != null && _def.id == id)
            {
                RefreshNum(ItemManager.GetItemCount(_def.id));
            }
        }

        public override void Start()
        {

        }

        public void Init()
        {

        }
    }
}

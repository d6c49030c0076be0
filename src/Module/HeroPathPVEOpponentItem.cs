/*
 * One enemy slot showing a monster icon and an HP bar. Init sets the icon from the spawner's
 * monster definition and resets the bar to full. SetInfo then applies live HP and grays the icon
 * when HP is at or below zero. The icon is created lazily on the first Init.
 */
using UnityEngine;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroPathPVEOpponentItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;
        private UISlider _bar;
        private UILabel _hpLabel;

        public override void Awake()
        {
            _bar = transform.Find("HpBar").GetComponent<UISlider>();
            _hpLabel = gameObject.transform.Find("HpBar/perLabel").GetComponent<UILabel>();
        }

        public void Init(UnitSpawnerDefinition unitDef)
        {
            if (_icon == null)
            {
                _icon = gameObject.AddUIComponent<CommonIcon>();
                _icon.SetSize(85, 85, false);
            }

            _icon.Init(MonsterIconType.MonsterIcon, unitDef.monsterDef.unitId, unitDef.monsterDef.rank, 0, true);
            // A showLevel of 0 falls back to the monster's level.
            _icon.numLabel = unitDef.monsterDef.showLevel == 0 ? unitDef.monsterDef.level.ToString() : unitDef.monsterDef.showLevel.ToString();
            _icon.SetGray(false);
            _bar.value = 1;
            // The "0.#" format turns 1 into "100%" and 0.456 into "45.6%".
            _hpLabel.text = (_bar.value * 100).ToString("0.#") + "%";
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

        /// <summary>
        /// A null info leaves the bar as Init set it and clears the gray. Example: hp 300 of hpMax
        /// 1200 gives 0.25, shown as "25%".
        /// </summary>
        internal void SetInfo(HeroPathPVEEnenmyInfo heroPathPVEEnenmyInfo)
        {
            bool gray = false;
            if (heroPathPVEEnenmyInfo != null)
            {
                _bar.value = ((float)heroPathPVEEnenmyInfo.hp / (float)heroPathPVEEnenmyInfo.hpMax);
                _hpLabel.text = (_bar.value * 100).ToString("0.#") + "%";
                if (heroPathPVEEnenmyInfo.hp <= 0)
                {
                    gray = true;
                }
            }
            // Before the first Init there is no icon, so no gray state is applied.
            if (_icon != null)
            {
                _icon.SetGray(gray);
            }
        }
    }
}

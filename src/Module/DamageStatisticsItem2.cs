/*
 * Draws one unit's row in the fight statistics list: an icon, a name and one bar per statistic.
 * DamageStatisticsData wraps one bar child of the row's Grid, scaling a value against a maximum
 * and formatting it in a short form. DamageStatisticsItem2 creates one of these per Grid child in
 * Awake and, in Init, fills them in child order with damage dealt, healing plus shield healing,
 * and damage taken. The maxima come from the caller, so bars in different rows share one scale.
 * The icon is taken from the shared icon pool in Init and returned to it in OnDisable.
 */
using System;
using Dalnoro;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.App.Fight;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class DamageStatisticsData
    {
        /// <summary>
        /// Expects children Bar (with a Label child) and ExBar under the given transform; the main
        /// bar starts empty.
        /// </summary>
        public DamageStatisticsData(Transform transform)
        {
            _bar = transform.Find("Bar").GetComponent<UISlider>();
            _barLabel = this._bar.transform.Find("Label").GetComponent<UILabel>();
            _bar.value = 0;
            _exbar = transform.Find("ExBar").GetComponent<UISlider>();
        }

        /// <summary>
        /// 初始化条
        /// </summary>
        /// <param name="value">数值</param>
        public void Init(long value, long max, long exValue)
        {
            // A max of 0 is raised to 1 so the ratio stays finite, and a zero value then gives an
            // empty bar.
            if (max == 0)
            {
                max = 1;
            }

            // Example: value 500 with max 2000 gives 0.25; value 3000 gives 1.5, which is capped
            // at 1.
            float percentage = (float)value / (float)max;
            if (percentage > 1)
                percentage = 1;

            _bar.value = percentage;
            if (exValue > 0)
            {
                // With a bonus, the label shows value+bonus, with the bonus tinted by NGUI color
                // markup.
                this._barLabel.text = string.Format("{0}+[58D4D7]{1}[-]", this.ShowGetNum(value), this.ShowGetNum(exValue));
            }
            else
            {
                this._barLabel.text = this.ShowGetNum(value);
            }
            if (exValue > 0)
            {
                // ExBar spans value plus bonus against the same max, so it reaches past the main
                // bar by the bonus. Example: 500 + 300 over 2000 gives 0.4 beside a main bar of
                // 0.25.
                _exbar.value = (float)(value + exValue) / (float)max;
            }
            else
            {
                _exbar.value = 0;
            }
        }

        /// <summary>
        /// Negative counts show as empty text. The isThousandNum setting chooses between
        /// ten-thousand and hundred-million units on one side, and K and M on the other.
        /// </summary>
        public string ShowGetNum(long count)
        {
            if (count < 0)
            {
                return string.Empty;
            }

            if (!FuncSpecialDefined.GetInstance().isThousandNum)
            {
                // Below one million the number is shown whole. Below ten billion it is divided by
                // 10000 with up to two decimals, so 1234567 shows 123.46 with the localized unit.
                // Larger values are divided by 100000000, so 25000000000 shows 250.
                if (count < 1000000)
                {
                    return count.ToString();
                }
                else if (count < 10000000000)
                {
                    float tenThousands = count / 10000.0f;
                    return string.Format(LangDefined.GetText("{0}万"), tenThousands.ToString("0.##"));
                }
                else
                {
                    float hundredMillions = count / 100000000.0f;
                    return string.Format(LangDefined.GetText("{0}亿"), hundredMillions.ToString("0.##"));
                }
            }
            else
            {
                // Below 100000 the number is shown whole; otherwise it gets one decimal of K or M,
                // so 123456 shows 123.5K and 250000000 shows 250M.
                if (count < 100000)
                {
                    return count.ToString();
                }
                else if (count < 100000000)
                {
                    float thousands = count / 1000.0f;
                    return string.Format("{0}K", thousands.ToString("0.#"));
                }
                else
                {
                    float millions = count / 1000000.0f;
                    return string.Format("{0}M", millions.ToString("0.#"));
                }
            }
        }

        private UILabel _barLabel;
        private UISlider _bar;
        private UISlider _exbar;
    }

    public class DamageStatisticsItem2 : IGameHotFixItemInterface
    {
        /// <summary>
        /// Creates one DamageStatisticsData per Grid child, in child order. Init fills at most the
        /// first three, so a row with fewer children shows fewer bars.
        /// </summary>
        public override void Awake()
        {
            this._nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
            this._grid = this.transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < this._grid.transform.childCount; i++)
            {
                _list.Add(new DamageStatisticsData(_grid.transform.GetChild(i)));
            }
        }

        public void Init(UnitFightStatistics statistics, long topDamage, long topCure, long takeDamage)
        {
            _statistics = statistics;
            _topDamage = topDamage;
            _topCure = topCure;
            _takeDamage = takeDamage;
            // The current _icon is passed back in. OnDisable nulls it, so each enable cycle starts
            // without an icon.
            this._icon = GameObjectPoolManager.iconCache.AddOrGetComponent(this.transform.Find("Icon").gameObject, _icon);
            if (_statistics.heroInfo != null)
            {
                if (_statistics.heroInfo.heroInfo != null)
                {
                    _icon.Init(_statistics.heroInfo.heroInfo);
                    _icon.numLabel = _statistics.heroInfo.heroInfo.level.ToString();
                    // Hero icons are grayed when the fight statistics helper reports the hero
                    // dead.
                    _icon.SetGray(HotFightStatisticsHandlerUtil.GetHeroFightDie(_statistics.heroInfo.heroInfo));
                    // Name order for heroes: a monster with a non-empty definition name uses that
                    // name, otherwise the hero's own name; the player's own hero uses its hero
                    // name; any other hero uses its definition name. With no definition, the label
                    // keeps its old text.
                    if ( _statistics.heroInfo.monsterId != 0)
                    {
                        var tempMonster = MonsterDefined.GetInstance().GetMonsterDefinition(_statistics.heroInfo.monsterId);
                        if (tempMonster != null && !String.IsNullOrEmpty(tempMonster.name))
                        {
                            this._nameLabel.text = tempMonster.name;
                        }
                        else
                        {
                            this._nameLabel.text = _statistics.heroInfo.heroInfo.name;
                        }
                    }
                    else if (_statistics.heroInfo.heroInfo.userId == UserManager.roleId)
                    {
                        this._nameLabel.text = _statistics.heroInfo.heroInfo.name;
                    }
                    else
                    {
                        if (_statistics.heroInfo.heroInfo.definition != null)
                        {
                            this._nameLabel.text = _statistics.heroInfo.heroInfo.definition.name;
                        }
                    }
                }
            }
            else if (_statistics.petInfo != null)
            {
                // Pets are never grayed and take their name from the pet definition. A unit with
                // neither hero nor pet info keeps the icon and name from its last use.
                if (_statistics.petInfo.petInfo != null)
                {
                    _icon.InitPet(_statistics.petInfo.petInfo);
                    _icon.numLabel = _statistics.petInfo.petInfo.level.ToString();
                    _icon.SetGray(false);
                    var tempDef = PetUpgradeDefined.GetInstance().GetPetDefinitionById(_statistics.petInfo.petInfo.petId);
                    if (tempDef != null)
                    {
                        this._nameLabel.text = tempDef.name;
                    }
                }
            }

            if (_list.Count > 0)
            {
                // Bar order is fixed by Grid child order: damage, then healing with shield healing
                // as the bonus, then damage taken, each measured against the maximum passed to
                // Init.
                _list[0].Init(_statistics.damage, _topDamage, 0);
            }
            if (_list.Count > 1)
            {
                long exCure = _statistics.shieldCure;

                _list[1].Init(_statistics.cure, _topCure, exCure);
            }
            if (_list.Count > 2)
            {
                _list[2].Init(_statistics.takeDamage, _takeDamage, 0);
            }

            this._grid.Reposition();
        }


        public override void OnDestory()
        {


        }

        public override void OnDisable()
        {
            // Returns the icon to the pool and clears the reference, so the next Init fetches one
            // again.
            if (this._icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                this._icon = null;
            }
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {


        }

        private List<DamageStatisticsData> _list = new List<DamageStatisticsData>();
        private UILabel _nameLabel;
        private UIGrid _grid;
        private UnitFightStatistics _statistics;
        private long _topDamage;
        private long _topCure;
        private long _takeDamage;
        private CommonIcon _icon;
    }

    /// <summary>
    /// Declares no members and inherits all behavior of DamageStatisticsItem2.
    /// </summary>
    public class DamageStatisticsEnemyItem2 : DamageStatisticsItem2
    {
    }
}

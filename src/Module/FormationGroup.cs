/*
 * Shows a hero's recommended lineup inside a strategy introduction. Awake collects one
 * IntroductionFormationItem for each child of "Heros", along with the pet icon and the pet label.
 * Init(unitId) looks up the strategy definition and fills and shows one item per recommended hero,
 * then hides the remaining items. It also sets the background height from the number of rows and
 * loads the recommended pet. The pet icon's click handler is added in OnEnable and removed in
 * OnDisable, and it opens the pet detail panel for the pet held in _def, so it relies on Init
 * having found a definition.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.Module
{
    public class FormationGroup : IGameHotFixItemInterface
    {
        IconLoad _petIcon;
        UILabel _petNameLabel;
        HeroStrategyDefiniton _def;
        UIWidget _bg1;
        UIWidget _bg2;
        /// <summary>
        /// Filled once in Awake in child order, and recommended hero i is shown in slot i.
        /// </summary>
        List<IntroductionFormationItem> _herosList = new List<IntroductionFormationItem>();       

        public override void Awake()
        {
            _petIcon = transform.Find("petIcon/Icon").AddComponent<IconLoad>();
            _petNameLabel = transform.Find("petIcon/_nameLabel").GetComponent<UILabel>();
            var herosTr = transform.Find("Heros");
            for (int i = 0; i < herosTr.childCount; i++)
            {
                IntroductionFormationItem iFormation = herosTr.GetChild(i).AddHotfixItemComponent<IntroductionFormationItem>();
                _herosList.Add(iFormation);
            }
            _bg1 = transform.GetComponent<UIWidget>();
            _bg2 = transform.Find("Sprite").GetComponent<UIWidget>();
        }

        /// <summary>
        /// 初始化新攻略英雄介绍时，阵容排列组合显示部分
        /// </summary>
        /// <param name="unitId"></param>
        public void Init(uint unitId)
        {
            _def = HeroStrategyDefined.GetInstance().GetDefintion(unitId);
            if (_def != null)
            {
                for (int i = 0; i < _def.recommendHero.Length; i++)
                {
                    _herosList[i].gameObject.SetActive(true);
                    _herosList[i].Init(_def.recommendHero[i]);
                }
                for (int i = _def.recommendHero.Length; i < _herosList.Count; i++)
                {
                    _herosList[i].gameObject.SetActive(false);
                }

                // Heroes are laid out three per row. Five heroes give ceil(5/3) = 2 rows, so the
                // height is 2*132 + 73 = 337, and no heroes give a height of 73.
                float row = Mathf.CeilToInt((float)_def.recommendHero.Length / 3);
                var newHeight = row * 132 + 73;
                _bg1.height = (int)newHeight;
                // The pet name and icon change only when the pet definition exists; otherwise the
                // earlier pet display stays as it is.
                var petDef = PetUpgradeDefined.GetInstance().GetPetDefinitionById(_def.recommendPet);
                if (petDef != null)
                {
                    InitPet(petDef.iconId);
                    _petNameLabel.text = petDef.name;
                }
                
            }
        }

        /// <summary>
        /// 初始化推荐配怪的icon
        /// </summary>
        /// <param name="iconId"></param>
        public void InitPet(uint iconId)
        {
            if (_petIcon != null)
            {
                _petIcon.Init("Icon/Unit", iconId);
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_petIcon.gameObject).onClick += OnClickPetIcon;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_petIcon.gameObject).onClick -= OnClickPetIcon;
        }

        /// <summary>
        /// Uses the recommended pet id from the last Init that found a strategy definition.
        /// </summary>
        public void OnClickPetIcon(GameObject petIcon)
        {
            UIManager.ShowModule("PetDetailPanel", PetNewInfo.Clone(_def.recommendPet));
        }
    }
}

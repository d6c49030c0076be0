// Stand-in for the client's HeroInfoGroup: holds the fields the hot-fix reads.
// Left empty: OnEnable, OnDisable, OnLevelUpLongPress, OnOpenAttrClick, RefreshAdvancedUp, RefreshHeroInfo, RefreshLevelUp, RefreshSkill (drawing and handlers their patches replace; none reads what they do).
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroInfoGroup : MonoBehaviour
    {
        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(HeroInfo heroInfo, bool isTweenOver= true)
        {
            _heroInfo = heroInfo;
        }
        public void OnDisable()
        { }
        public void OnEnable()
        { }
        public void OnLevelUpLongPress(GameObject go, bool state)
        { }
        public void OnOpenAttrClick(GameObject go)
        { }
        public void RefreshAdvancedUp()
        { }
        public void RefreshHeroInfo(bool isLevelUp)
        { }
        public void RefreshLevelUp(bool isLevelUp)
        { }
        public void RefreshSkill()
        { }
        // Shows the hero's info, skills, level-up and advance parts again.
        private void Refresh()
        {
            RefreshHeroInfo(false);
            RefreshSkill();
            RefreshLevelUp(false);
            RefreshAdvancedUp();
        }
        private AdvancedComponent _advancedComponent;
        private GameObject _advancedUpButton;
        private List<NumberAddLabel> _attAddList = new List<NumberAddLabel>();
        private List<UILabel> _attributeLabelList = new List<UILabel>();
        private NumberAddLabel _fightLabel;
        private HeroInfo _heroInfo;
        private GameObject _levelUp;
        private List<HeroSkillItemShow> _skillList = new List<HeroSkillItemShow>();
    }
}

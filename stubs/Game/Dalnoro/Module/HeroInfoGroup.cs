// Stand-in for the client's HeroInfoGroup: holds the fields the hot-fix reads.
// A level-up is sent as "hero.levelUp" (the stand-in's own name: src names none).
// Left empty: OnOpenAttrClick, RefreshAdvancedUp, RefreshSkill (src's patch replaces them whole); RefreshHeroInfo, RefreshLevelUp
// (drawing: the hero's info and level-up parts).
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Qingame.Sproto;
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
        // Pressing the level-up button reaches OnLevelUpLongPress while shown.
        public void OnDisable()
        {
            UIEventListener.Get(_levelUp).onPress -= OnLevelUpLongPress;
        }
        public void OnEnable()
        {
            UIEventListener.Get(_levelUp).onPress += OnLevelUpLongPress;
        }
        // A press asks to level the hero up by one.
        public void OnLevelUpLongPress(GameObject go, bool state)
        {
            if (state)
            {
                SocketConnection.SendAsync("hero.levelUp", new SpTable("Uid", _heroInfo.uid, "Count", 1));
            }
        }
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

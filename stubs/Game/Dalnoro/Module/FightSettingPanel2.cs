// Stand-in for the client's FightSettingPanel2: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FightSettingPanel2 : MonoBehaviour
    {
        public List<HeroInfo> GetFightHeroList(FightParam p)
        { return default; }
        public void Awake()
        { }
        public void HeroSet(List<HeroInfo> list, FightParam p)
        { }
        public void HeroSort(List<HeroInfo> list, FightParam p)
        { }
        public void HeroSubPanel_OnDragModelOut(HeroPositionItem model)
        { }
        public void Init(object obj= null, bool isResume= false)
        { }
        public void OnDisable()
        { }
        public void OnEnable()
        { }
        public void OnSaveButtonClick(GameObject go)
        { }
        public void SetAutoFightBtnState()
        { }
        public void UpdateFightPower(byte type)
        { }
        private void RefreshHeroList()
        { }
        private TabBar _campTabBar;
        private FightParam _fightParam;
        private UILabel _fightPowerLabel;
        private ToggleButton _skipFightBtn;
        public List<object> deathList = new List<object>();
    }
}

// Stand-in for the client's FightSettingPanel2, a module opened with a fight's parameters: holds the fields the hot-fix reads; its parts are filled on Awake.
// Init keeps the fight's parameters, lists the heroes that can fight (the fight's hero list, set and sorted), sets the
// auto-fight button's state, keeps the enemy preview of the fight's way type when the fight shows its enemies, and hands
// the parameters to its hero formation part (HeroSubPanel, made on Awake; the field's name is the stand-in's own).
// Its save button (_saveButton, named as src's champion pet fight setting names its own) saves the heroes set as the
// fight's formation and, out of save mode, goes to the fight through the parameters' goCallBack.
// Left empty: GetFightHeroList (src's patch replaces it), HeroSet (the client's sort keys are not shown in src),
// HeroSubPanel_OnDragModelOut (drag handler), OnDisable, OnEnable (Unity messages), SetAutoFightBtnState, UpdateFightPower
// (drawing); HeroSort (the client's sort keys are not shown in src: the list keeps the order it is given).
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FightSettingPanel2 : BasePanel
    {
        public List<HeroInfo> GetFightHeroList(FightParam p)
        { return default; }
        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_saveButton).onClick += OnSaveButtonClick;
        }
        public void HeroSet(List<HeroInfo> list, FightParam p)
        { }
        // The client's order is not shown in src: the list keeps the order it is given.
        public void HeroSort(List<HeroInfo> list, FightParam p)
        {
        }
        public void HeroSubPanel_OnDragModelOut(HeroPositionItem model)
        { }
        public override void Init(object obj= null, bool isResume= false)
        {
            _fightParam = obj as FightParam;
            RefreshHeroList();
            SetAutoFightBtnState();
            _enemyList = _fightParam.showEnemy ? FightManager.GetEnemyListByFightWayType(_fightParam.fightWayType) : null;
            _heroSubPanel.Init(_fightParam);
        }
        public void OnDisable()
        { }
        public void OnEnable()
        { }
        public void OnSaveButtonClick(GameObject go)
        {
            FightManager.fightSetting.SaveToServer(_fightParam.fightWayType);
            if (!_fightParam.isSaveMode && _fightParam.goCallBack != null)
            {
                _fightParam.goCallBack(_fightParam);
            }
        }
        public void SetAutoFightBtnState()
        { }
        public void UpdateFightPower(byte type)
        { }
        // The heroes that can fight in this fight, given their sort keys and sorted (drawing them does nothing).
        private void RefreshHeroList()
        {
            List<HeroInfo> list = GetFightHeroList(_fightParam);
            HeroSet(list, _fightParam);
            HeroSort(list, _fightParam);
        }
        private TabBar _campTabBar;
        private FightParam _fightParam;
        private HeroSubPanel _heroSubPanel;
        private GameObject _saveButton;
        private List<ShowHeroInfo> _enemyList;
        private UILabel _fightPowerLabel;
        private ToggleButton _skipFightBtn;
        public List<object> deathList = new List<object>();
    }
}

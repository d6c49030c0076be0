// Stand-in for the client's BattleInfoPanel: the in-fight info panel; its parts are filled on Awake, where its skip and stop
// buttons are wired; Init keeps the fight it is opened with; the skip click skips the fight (OnConfirm) once the player's level
// reaches the skip level or the fight may skip in time (the client's VIP privileges are not here).
// Left empty: RefreshArua, OnFightSetStartFirst, SetAllEffect, RefreshStop, OnStopButton, OnConfirm (src's patch replaces them
// whole); OnTimeScaleChange (drawing of the speed button, which src's patch redraws); OnEnable, OnDisable (the client's own event
// hooks: src reads nothing they set).
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class BattleInfoPanel : BasePanel
    {
        private GameObject _startEffect;
        private GameObject _skipButton;
        private SceneFightInfo _fightInfo;
        private GameObject _speedButton;
        private GameObject _stopButton;
        private bool _isShowEffect;

        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_skipButton).onClick += OnSkipBtnClick;
            UIEventListener.Get(_stopButton).onClick += OnStopButton;
        }

        public void RefreshArua(BattleAuraItem auraItem, List<Dalnoro.App.Fight.FightUnitInfo> unitList)
        {
        }

        public void OnFightSetStartFirst()
        {
        }

        public void SetAllEffect()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _fightInfo = obj as SceneFightInfo;
        }

        public void OnTimeScaleChange(float obj)
        {
        }

        public void RefreshStop()
        {
        }

        public void OnStopButton(GameObject go)
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }

        public void OnConfirm(object obj)
        {
        }

        public void OnSkipBtnClick(GameObject go)
        {
            if (FightManager.isTimeSkip || Dalnoro.App.User.UserManager.level >= ProjectDefined.GetInstance().fightSkipLevel)
            {
                OnConfirm(null);
            }
        }
    }
}

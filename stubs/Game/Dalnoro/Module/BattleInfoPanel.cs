// Stand-in for the client's BattleInfoPanel: the in-fight info panel; its patched methods have plain bodies.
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
        private bool _isShowEffect;

        public void Awake()
        {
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
        }
    }
}

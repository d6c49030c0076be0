// Stand-in for the client's AdventureResultPanel: the fight result panel; its parts are filled on Awake, Init keeps the result and,
// once the panel is up (the next frame), shows the win or the loss; its other patched methods have plain bodies.
// Its statistics buttons (_dateBtnWin, _dateBtnLose: src's names) show the fight's statistics (OnFightDataClick).
// Left empty: ShowMvp_1, RefreshModel (the hero model, drawing), ShowLoss (the patch replaces it), OnDisable, ShowDuplicateInfo, OnFightDataClick (replaced by patches that read nothing they did).
// Left empty: ArenaHide (src's patch replaces it whole).
// Its close button (_closeButton: src names none, so the stand-in's own) closes it; closed in a fight, it takes the player back to
// the main city (a replay too).
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Arena;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Fight;
using Dalnoro.App.Guide;
using Dalnoro.App.Loader;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Vcr;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Qingame;
using UnityEngine;
using wxb;

namespace Dalnoro.Module
{
    public class AdventureResultPanel : BasePanel
    {
        private BattleResultInfo _duplicateResultInfo;
        private GameObject _winNomalObj;
        private GameObject _dateBtnWin;
        private GameObject _dateBtnLose;
        private UILabel _heroNameLabel;
        private GameObject _loseAwardObj;
        private GameObject _loseNormalObj;
        private GameObject _loseArenaObj;
        private UIModelView _showModel;
        private GameObject _modelContainer;
        private object _model;
        private GameObject _closeButton;

        public override void OnClose(GameObject go = null)
        {
            bool inFight = SceneType.IsFightScene(SceneManager.currentType);
            base.OnClose(go);
            if (inFight)
            {
                SceneManager.GotoMain();
            }
        }

        public void Win()
        {
            transform.Find("WinGroup").gameObject.SetActive(true);
            transform.Find("LoseGroup").gameObject.SetActive(false);
            ShowDuplicateInfo(_duplicateResultInfo);
        }

        public void Loss()
        {
            transform.Find("WinGroup").gameObject.SetActive(false);
            transform.Find("LoseGroup").gameObject.SetActive(true);
            StartCoroutine(ShowLoss());
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
            _duplicateResultInfo = (obj is object[] args ? args[0] : obj) as BattleResultInfo;
            StartCoroutine(ShowResult());
        }

        private IEnumerator ShowResult()
        {
            yield return null;
            if (_duplicateResultInfo == null || _duplicateResultInfo.isWin)
            {
                Win();
            }
            else
            {
                Loss();
            }
        }

        // After the loss's wait: the lose block, which ArenaHide hides for the arena fights.
        private void LossResult()
        {
            _loseNormalObj.SetActive(true);
            ArenaHide();
        }

        public bool ShowMvp_1(HeroInfo heroInfo)
        {
            return default(bool);
        }

        public IEnumerator ShowLoss()
        {
            return default(IEnumerator);
        }

        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_closeButton).onClick = go => OnClose(go);
            UIEventListener.Get(_dateBtnWin).onClick += OnFightDataClick;
            UIEventListener.Get(_dateBtnLose).onClick += OnFightDataClick;
        }

        public void RefreshModel(HeroInfo heroInfo)
        {
        }

        public void OnDisable()
        {
        }

        public void ArenaHide()
        {
        }

        public void ShowDuplicateInfo(BattleResultInfo info)
        {
        }

        public void OnFightDataClick(GameObject button)
        {
        }
    }
}

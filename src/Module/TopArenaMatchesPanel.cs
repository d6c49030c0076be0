/*
 * Panel for one top arena match group that shows at most one of three stage views: prepare, guess
 * or finished. Awake builds the three views through HotfixItem, Init stores the group, and Refresh
 * picks a view from TopArenaUtil.GetMatchState on the group time. Support record replies and
 * support successes run Refresh again, so the chosen view is rebuilt with the current data.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.App.Net;
using Dalnoro.App.Util;
using Dalnoro.App;
using Dalnoro.App.Arena;

namespace Dalnoro.Module {
    class TopArenaMatchesPanel : IGameHotFixPanelInterface {

        TopArenaChampionGroupInfo Info;

        TopArenaMatchDetailPrepare prepare;

        TopArenaMatchDetailGuess guess;
        TopArenaMatchDetailFinish finish;

        public override void Awake() {
            HotfixItem item = transform.Find("MatchDetail/PrepareGroup").AddComponent<HotfixItem>();
            item.hotfixName = typeof(TopArenaMatchDetailPrepare).Name;
            item.InitAwake();
            prepare = item.panel as TopArenaMatchDetailPrepare;
            item = transform.Find("MatchDetail/GuessGroup").AddComponent<HotfixItem>();
            item.hotfixName = typeof(TopArenaMatchDetailGuess).Name;
            item.InitAwake();
            guess = item.panel as TopArenaMatchDetailGuess;
            item = transform.Find("MatchDetail/FinishedGroup").AddComponent<HotfixItem>();
            item.hotfixName = typeof(TopArenaMatchDetailFinish).Name;
            item.InitAwake();
            finish = item.panel as TopArenaMatchDetailFinish;
            maskClickClose = false;
        }

        public override void Init(object obj = null, bool isResume = false) {
            // An argument that is not a group leaves the previous Info in place and does not
            // refresh.
            if (obj != null && obj is TopArenaChampionGroupInfo) {
                Info = obj as TopArenaChampionGroupInfo;
                Refresh();
            }
        }

        public override void OnClose(GameObject button = null) {

        }

        public override void OnDisable() {
            HotfixArenaManager.topArenaHandler.OnSupportRecordBack -= OnSupportRecordBack;
            HotfixArenaManager.topArenaHandler.OnSupportSuccess -= OnSupportSuccess;

        }

        public override void OnEnable() {
            HotfixArenaManager.topArenaHandler.OnSupportRecordBack += OnSupportRecordBack;
            HotfixArenaManager.topArenaHandler.OnSupportSuccess += OnSupportSuccess;
        }

        private void OnSupportRecordBack(List<TopArenaSupportRecordInfo> list) {
            Refresh();
        }

        private void OnSupportSuccess(int fightGroup, uint userId, int supportNum) {
            Refresh();
        }

        /// <summary>
        /// All three views are hidden first, so a state other than 1, 2 or 3 leaves the panel
        /// empty. Each call also asks for the group's support info, and the chosen view's Init runs
        /// again; for the guess view this resets the stake tab to the first one.
        /// </summary>
        private void Refresh() {
            prepare.gameObject.SetActive(false);
            guess.gameObject.SetActive(false);
            finish.gameObject.SetActive(false);
            if (Info != null) {
                HotfixArenaManager.topArenaHandler.ReqFightGroupSupportInfo(Info.FightGroup);
                int state = TopArenaUtil.GetMatchState(Info.Time);
                // State 1 shows preparation, 2 shows guessing and support, and 3 shows the
                // finished result.
                if (state == 1) {
                    prepare.gameObject.SetActive(true);
                    prepare.Init(Info);
                } else if (state == 2) {
                    guess.gameObject.SetActive(true);
                    guess.Init(Info);
                } else if (state == 3) {
                    finish.gameObject.SetActive(true);
                    finish.Init(Info);
                }
            }
        }

        public override void OnDestory() {

        }

        public override void Start() {

        }

    }
}

/*
 * Shows one entry of the team arena fight records in a recycled list: the record's fight team name
 * and members, the score change and a win or lose marker. Init reads a NewTeamArenaRecordInfo from
 * the row's extended dictionary under "Info". The detail button, wired only while the item is
 * enabled, opens the record detail panel with that record.
 */
using System;
using UnityEngine;
using Dalnoro.App.Arena;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class NewTeamArenaRecordItem : IGameHotFixLoopItemInterface
    {
        private NewTeamArenaRecordInfo recordInfo;

        private NewTeamArenaMemberHeadIconList memberHeadIconList;

        private UILabel teamLabel;
        private UILabel scoreLabel;

        private GameObject detailBtn;
        private GameObject win;
        private GameObject lose;

        public override void Awake()
        {
            var transform = gameObject.transform;
            teamLabel = transform.Find("TeamNameLabel").GetComponent<UILabel>();
            scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();

            detailBtn = transform.Find("DetailBtn").gameObject;

            win = transform.Find("Win").gameObject;
            lose = transform.Find("Lose").gameObject;

            memberHeadIconList = transform.Find("TeamHeadList").AddComponent<HotfixItem>().InitWithHotfixName(nameof(NewTeamArenaMemberHeadIconList)).panel as NewTeamArenaMemberHeadIconList;
        }

        public override void Init(object obj = null)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            this.recordInfo = info.hotfixExtendedDict["Info"] as NewTeamArenaRecordInfo;

            RefreshMembers();
            teamLabel.text = recordInfo.fightTeamInfo.name;
            // Uses NGUI colour tags: a win of 12 points gives "[FFEE28]+12[-]", a loss gives
            // "[28D0FF]-12[-]", with [-] closing the colour.
            scoreLabel.text = string.Format("{0}{1}[-]", recordInfo.win ? "[FFEE28]+" : "[28D0FF]-", recordInfo.addScore.ToString());

            win.gameObject.SetActive(recordInfo.win);
            lose.gameObject.SetActive(!recordInfo.win);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(detailBtn).onClick += OnClickDetailBtn;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(detailBtn).onClick -= OnClickDetailBtn;
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
        }

        private void RefreshMembers()
        {
            var members = this.recordInfo.fightTeamInfo.members;

            // Sorts the record's member list in place, so the detail panel that later receives
            // this same record also sees the sorted order.
            members.Sort(NewTeamArenaTeamInfo.DefaultSort);

            memberHeadIconList.Init(members, recordInfo.fightTeamInfo.name, false);
        }

        private void OnClickDetailBtn(GameObject go)
        {
            // Passes the record object itself, which the detail panel reads as its Init argument.
            UIManager.ShowModule(HotfixUIModuleName.NewTeamArenaRecordDetailPanel, recordInfo);
        }
    }
}

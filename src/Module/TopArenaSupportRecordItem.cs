/*
 * Shows one entry of the support record list for a champion-group match: its time, a stage label
 * and the two players. Each player is drawn by a TopArenaSupportRecordUserInfoItem bound to the
 * Player1 or Player2 child, and the row forwards its Awake, Init, OnEnable, OnDisable and
 * RefreshUI calls to both helpers. The goto button opens the matches panel with this row's group
 * info.
 */
using UnityEngine;

using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Arena;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Dalnoro.Defined;
using Dalnoro.App.Fight;


namespace Dalnoro.Module
{
    class TopArenaSupportRecordItem : IGameHotFixLoopItemInterface
    {
        public TopArenaChampionGroupInfo Info;

        UILabel _timeLabel;
        UILabel stepLabel1;
        UILabel stepLabel2;
        UILabel stepLabel3;
        GameObject gotoBtn;

        Transform leftTrans;
        Transform rightTrans;

        /// <summary>
        /// The helpers are plain objects created with the row and bound to their transforms in
        /// Awake, so Awake must run before Init or RefreshUI reaches them.
        /// </summary>
        TopArenaSupportRecordUserInfoItem userLeft = new TopArenaSupportRecordUserInfoItem();
        TopArenaSupportRecordUserInfoItem userRight = new TopArenaSupportRecordUserInfoItem();

        public override void Awake()
        {
            var trans = this.gameObject.transform;

            var infoTrans = trans.Find("Info");
            this._timeLabel = infoTrans.Find("Time").GetComponent<UILabel>();
            this.stepLabel1 = infoTrans.Find("StepLabel").GetComponent<UILabel>();
            this.stepLabel2 = infoTrans.Find("StepLabel01").GetComponent<UILabel>();
            this.stepLabel3 = infoTrans.Find("StepLabel02").GetComponent<UILabel>();

            this.gotoBtn = trans.Find("GotoBtn").gameObject;

            this.leftTrans = trans.Find("Player1");
            this.rightTrans = trans.Find("Player2");

            this.userLeft.Awake(this.leftTrans);
            this.userRight.Awake(this.rightTrans);
        }

        public override void Init(object obj)
        {
            var item = obj as HotfixCurrencyLoopBaseInfo;
            this.Info = item.hotfixExtendedDict["Info"] as TopArenaChampionGroupInfo;
            // If the "Info" entry is not a TopArenaChampionGroupInfo, Info becomes null and the
            // two helpers keep the players they were last given.
            if (this.Info != null)
            {
                this.userLeft.Init(this.Info.first);
                this.userRight.Init(this.Info.second);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            this.userLeft.OnDisable();
            this.userRight.OnDisable();

            // Removing the click handler here pairs with the add in OnEnable, so a row that is
            // recycled and enabled again has only one handler.
            UIEventListener.Get(this.gotoBtn).onClick -= OnClickGotoBtn;
        }

        public override void OnEnable()
        {
            this.userLeft.OnEnable();
            this.userRight.OnEnable();

            UIEventListener.Get(this.gotoBtn).onClick += OnClickGotoBtn;
        }

        public override void Start()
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
            this.ShowInfo();
            this.userLeft.RefreshUI();
            this.userRight.RefreshUI();
        }

        public void ShowInfo()
        {
            // Formats the time as year.month.day with hours and minutes on a 24-hour clock.
            this._timeLabel.text = this.Info.Time.ToString("yyyy.MM.dd HH:mm");
            // At most one stage label is shown: states 1 to 3 each show their own label, and any
            // other value hides all three.
            var state = TopArenaUtil.GetMatchState(this.Info.Time);
            this.stepLabel1.gameObject.SetActive(state == 1);
            this.stepLabel2.gameObject.SetActive(state == 2);
            this.stepLabel3.gameObject.SetActive(state == 3);
        }

        void OnClickGotoBtn(GameObject go)
        {
            // Passes the whole group info of this row to the matches panel.
            UIManager.ShowModule(HotfixUIModuleName.TopArenaMatchesPanel, Info);
        }
    }
}

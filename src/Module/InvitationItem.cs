/*
 * Draws one linked invitation user as a row of the invitation loop scroll view and keeps its red
 * point current. Init takes the InvitationInfo from the row data. RefreshUI fills the name, id,
 * head, code, title, honor and lock state, then calls SetRed. An award reply for this row's user
 * re-runs SetRed, and the open button passes the same InvitationInfo to InvitationInfoPanel.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Invitation;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    public class InvitationItem : IGameHotFixLoopItemInterface
    {
        UILabel _nameLabel;
        UILabel _idLabel;
        PlayerHeadIcon _head;
        UILabel _levelLabel;
        UILabel _codeLabel;
        GameObject _openButton;

        InvitationInfo _invitationInfo;

        HotfixCurrencyLoopBaseInfo _baseInfo;
        GameObject _redPoint;
        GameObject _lock;
        Transform _titleShow;
        Transform _honorShow;

        public override void Awake()
        {
            var tcfThis = gameObject.transform;
            this._nameLabel = tcfThis.Find("NameLabel").GetComponent<UILabel>();
            this._levelLabel = tcfThis.Find("LevelLabel").GetComponent<UILabel>();
            this._openButton = tcfThis.Find("OpenButton").gameObject;
            this._redPoint = tcfThis.Find("RedPoint").gameObject;
            this._idLabel = tcfThis.Find("IdLabel").GetComponent<UILabel>();
            this._codeLabel = tcfThis.Find("CodeLabel").GetComponent<UILabel>();
            this._lock = tcfThis.Find("Lock").gameObject;
            this._titleShow = tcfThis.Find("TitleShowExtend");
            this._honorShow = tcfThis.Find("HonorShowExtend");
        }

        public override void Init(object obj)
        {
            this._baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (this._baseInfo.hotfixExtendedDict != null && this._baseInfo.hotfixExtendedDict.ContainsKey("info"))
            {
                // This is the same "info" key that InvitationPanel.RefreshInvitationList writes
                // for each entry.
                this._invitationInfo = this._baseInfo.hotfixExtendedDict["info"] as InvitationInfo;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this._openButton).onClick -= this.OnOpenClick;
            // Mirrors the subscriptions in OnEnable. Keeping the two in step stops handlers from
            // piling up across enable cycles.
            InvitationManager.OnGetAwardBack -= OnGetAwardBack;

        }

        public override void OnEnable()
        {
            UIEventListener.Get(this._openButton).onClick += this.OnOpenClick;
            InvitationManager.OnGetAwardBack += OnGetAwardBack;
        }

        private void OnGetAwardBack(uint userId)
        {
            // Award replies reach every row, so only the row whose userId matches refreshes its
            // red point.
            if(this._invitationInfo != null && this._invitationInfo.userId == userId)
            {
                SetRed();
            }
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        void OnOpenClick(GameObject go)
        {
            if(this._invitationInfo != null)
            {
                UIManager.ShowModule("InvitationInfoPanel", this._invitationInfo);
            }
        }

        public override void RefreshUI()
        {
            if(this._invitationInfo != null)
            {
                this._nameLabel.text = this._invitationInfo.name;
                // The lock shows when this user's id is absent from
                // InvitationManager.currentStages.
                this._lock.SetActive(!InvitationManager.currentStages.Contains(this._invitationInfo.userId));
                // The head component is added once and reused, so repeated RefreshUI calls do not
                // stack components on the Head object.
                if(this._head == null)
                {
                    this._head = AssetManager.AddUIComponent<PlayerHeadIcon>(gameObject.transform.Find("Head").gameObject);
                }
                this._head.Init(this._invitationInfo.headId, this._invitationInfo.headBer, this._invitationInfo.headPath);
                this._head.levelLabel = $"Lv:{this._invitationInfo.level}";
                this._idLabel.text = this._invitationInfo.userId.ToString();
                // A user with no code yet gets a hint text built from
                // HotProjectDefined.invitationLevel instead.
                if(string.IsNullOrEmpty(this._invitationInfo.code))
                {
                    this._codeLabel.text = string.Format(LangDefined.GetText("{0}级生成邀请码"), Hotfix.HotProjectDefined.invitationLevel);
                }
                else
                {
                    this._codeLabel.text = this._invitationInfo.code;
                }
                UIUtil.AddTitle(this._titleShow, this._invitationInfo.titleId);
                HotfixUIUtil.AddHonor(this._honorShow, this._invitationInfo.honorId);
                this.SetRed();
            }
        }

        /// <summary>
        /// Clears the red point, then turns it on at the first reason found. A reason is any pay
        /// above zero, or any achievement whose current definition is reached (step at or above
        /// stepMax, or isDirectGet set) and is not yet claimed. Example: a second entry with step
        /// 4, stepMax 4 and IsGet false lights the point and stops the scan.
        /// </summary>
        void SetRed()
        {
            this._redPoint.SetActive(false);
            if (this._invitationInfo != null)
            {
                if (this._invitationInfo.pay > 0)
                {
                    this._redPoint.SetActive(true);
                    return;
                }
                for(var i = 0; i < this._invitationInfo.list.Count; i++)
                {
                    InvitationAchieveInfo vInvitationAchieveInfo = this._invitationInfo.list[i];
                    // isDirectGet is passed on so GetNowDef can pick the definition; a null result
                    // skips this entry.
                    var vDef = vInvitationAchieveInfo.GetNowDef(this._invitationInfo.isDirectGet);
                    if (vDef != null)
                    {
                        if (vInvitationAchieveInfo.step >= vDef.stepMax || this._invitationInfo.isDirectGet)
                        {
                            if (!vInvitationAchieveInfo.IsGet(vDef))
                            {
                                this._redPoint.SetActive(true);
                                return;
                            }
                        }
                    }
                }
            }
        }

        public override void Start()
        {
        }

    }
}

/*
 * Shows the user this player is bound to, or a prompt to bind one. Init switches between the Buid
 * and NoBuid groups from a UserInfo, where null means unbound. InvitationPanel calls Init with
 * InvitationManager.buidInfo, and OnBuidUserBack calls it again from the same source after a bind
 * reply. The bind button opens InvitationBuildPanel only while no user is bound and
 * InvitationManager.isCanBuid holds.
 */
using UnityEngine;
using Dalnoro.App.Invitation;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class InvitationReferrerItem : IGameHotFixItemInterface
    {
        GameObject _buid;
        GameObject _noBuid;

        UILabel _nameLabel;
        UILabel _idLabel;
        PlayerHeadIcon _head;
        UILabel _levelLabel;
        UISprite _buidButton;
        UserInfo _userInfo;
        UnityEngine.Transform _titleShow;
        UnityEngine.Transform _honorShow;
        public override void Awake()
        {
            // The bound view's labels, head, title and honor live under Buid; the bind button
            // lives under NoBuid.
            this._buid = transform.Find("Buid").gameObject;
            this._nameLabel = this._buid.transform.Find("NameLabel").GetComponent<UILabel>();
            this._levelLabel = this._buid.transform.Find("LevelLabel").GetComponent<UILabel>();

            this._noBuid = this.transform.Find("NoBuid").gameObject;
            this._buidButton = this._noBuid.transform.Find("BuidButton").GetComponent<UISprite>();
            this._idLabel = this._buid.transform.Find("IdLabel").GetComponent<UILabel>();
            this._titleShow = this._buid.transform.Find("TitleShowExtend");
            this._honorShow = this._buid.transform.Find("HonorShowExtend");
        }

        public void Init(UserInfo userInfo)
        {
            _userInfo = userInfo;
            if (this._userInfo != null)
            {
                this._buid.SetActive(true);
                this._noBuid.SetActive(false);
                if (this._head == null)
                {
                    // Added on the first bound Init and reused after that.
                    this._head = AssetManager.AddUIComponent<PlayerHeadIcon>(this._buid.transform.Find("Head").gameObject);
                }
                this._nameLabel.text = this._userInfo.nickName;

                this._levelLabel.text = $"Lv:{ this._userInfo.level }";
                this._head.Init(this._userInfo.headId, this._userInfo.headBorderId, this._userInfo.headPath);

                string titleStr;
                // Title and honor ids arrive as strings in passHotData and are converted with
                // ToUInt32 before display.
                this._userInfo.passHotData.TryGetValue("TitleId", out titleStr);
                UIUtil.AddTitle(this._titleShow, titleStr.ToUInt32());

                string honorStr;
                this._userInfo.passHotData.TryGetValue("HonorId", out honorStr);
                HotfixUIUtil.AddHonor(this._honorShow, honorStr.ToUInt32());
              
                this._idLabel.text = this._userInfo.userId.ToString();
            }
            else
            {
                this._noBuid.SetActive(true);
                this._buid.SetActive(false);
                // Grays the button when binding is not allowed. Clicks still reach OnBuidClick,
                // which then shows a tip instead of opening the panel.
                this._buidButton.SetGray(!InvitationManager.isCanBuid);
            }
        }

        public override void OnDestory()
        {
        }

        void OnBuidClick(GameObject go)
        {
            if(this._userInfo == null)
            {
                if (InvitationManager.isCanBuid)
                {
                    UIManager.ShowModule("InvitationBuildPanel");
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("您不满足被邀请的条件"));
                }
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("您已经绑定邀请,无法再绑定"));
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this._buidButton.gameObject).onClick -= OnBuidClick;
            InvitationManager.OnBuidUserBack -= OnBuidUserBack;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this._buidButton.gameObject).onClick += OnBuidClick;
            InvitationManager.OnBuidUserBack += OnBuidUserBack;
        }

        /// <summary>
        /// Redraws from InvitationManager.buidInfo whatever the value of isAdd.
        /// </summary>
        private void OnBuidUserBack(bool isAdd)
        {
            this.Init(InvitationManager.buidInfo);
        }

        public override void Start()
        {

        }

    }
}

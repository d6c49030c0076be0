/*
 * Lets the player rename their team. The confirm button sends a ChangeName request only after the
 * name check passes. The panel closes and shows a success tip only when a ChangeName push later
 * arrives from FriendTeamManager, not on the click itself, so both handlers stay subscribed while
 * it is enabled.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.FriendTeam;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    class FriendTeamNamePanel : IGameHotFixPanelInterface
    {
        private UIInput input;
        private GameObject confirmBtn;

        public override void Awake()
        {
            input = transform.Find("InputLabel").GetComponent<UIInput>();
            confirmBtn = transform.Find("OkButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false) { }

        public override void OnClose(GameObject button = null) { }
        public override void OnDestory() { }

        public override void OnDisable()
        {
            UIEventListener.Get(confirmBtn).onClick -= OnClickConfirm;
            FriendTeamManager.OnTeamMsgChangePush -= OnTeamMsgChangePush;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(confirmBtn).onClick += OnClickConfirm;
            FriendTeamManager.OnTeamMsgChangePush += OnTeamMsgChangePush;
        }

        public override void Start() { }

        private void OnTeamMsgChangePush(FriendTeamMsgInfo info)
        {
            // Any push of type ChangeName closes the panel while it is enabled, and other push
            // types are ignored.
            if (info.Type == FriendTeamMsgType.ChangeName)
            {
                UIManager.HideModule(HotfixUIModuleName.FriendTeamNamePanel);
                UIManager.ShowFloatTips(LangDefined.GetText("小队名修改成功"));
            }
        }

        private void OnClickConfirm(GameObject go)
        {
            // On an illegal name this method returns without sending anything and shows nothing
            // itself.
            if (!FriendTeamManager.IsLegalTeamName(input.value))
            {
                return;
            }

            FriendTeamManager.ReqTeamOp(FriendTeamTeamOp.ChangeName, input.value);
        }
    }
}

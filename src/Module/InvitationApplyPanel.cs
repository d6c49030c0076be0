using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Invitation;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// Lists incoming requests and lets the player switch auto-accept on or off.
    /// </summary>
    public class InvitationApplyPanel : IGameHotFixPanelInterface
    {
        GameObject InvitationApplyItem;
        private HotfixCurrencyLoopScrollView _applySv;
        private GameObject _noPlayersLabel;
        private UILabel _numLabel;
        private PrefabMount _prefabMount;
        private ToggleButton _automaticButton;

        public override void Awake()
        {
            // The panel is not closed by clicking the mask.
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            InvitationApplyItem = _prefabMount.GetGameObject("InvitationApplyItem");
            // The item prefab gets its loop item component once, so reopening the panel does not
            // add a second one.
            if (InvitationApplyItem.GetComponent<HotfixCurrencyLoopBaseItem>() == null)
            {
                InvitationApplyItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(InvitationApplyItem).Name;
            }
            _applySv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // Builds the first 6 items at once instead of over several frames.
            _applySv.isImmediately = true;
            _applySv.immediatelyNum = 6;
            _applySv.ConfigScrollView(InvitationApplyItem, ArrangeDirection.horizontal, 360, 125, 0);
            _noPlayersLabel = transform.Find("NoPlayersLabel").gameObject;
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            // invitationApplyTime is in seconds; integer division shows whole hours, for example
            // 86400 shows "(24)".
            _numLabel.text = string.Format("({0})", HotProjectDefined.invitationApplyTime / 3600);
            _automaticButton = transform.Find("AutomaticButton").GetComponent<ToggleButton>();
        }


        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshTaskList(true);
            // The auto-accept toggle is shown only when the player has a code.
            _automaticButton.gameObject.SetActive(!string.IsNullOrEmpty(InvitationManager.code));
            _automaticButton.selected = InvitationManager.isAutomatic;
        }

        private void RefreshTaskList(bool isNew=true)
        {
            List<HotfixCurrencyLoopBaseInfo> infoList = new List<HotfixCurrencyLoopBaseInfo>();
            List<InvitationApplyInfo> applies = InvitationManager.applyList;
            for (int i = 0; i < applies.Count; i++)
            {
                InvitationApplyInfo task = applies[i];
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict.Add("info", task);
                infoList.Add(info);
            }

            if (isNew)
            {
                _applySv.Init(infoList);
            }
            else
            {
                // Swaps the data without a full reinit, which keeps the scroll position.
                _applySv.ChangeListNoInit(infoList);
            }

            // The empty label shows exactly when the list has no entries.
            _noPlayersLabel.SetActive(infoList.Count <= 0);
        }

        public override void OnClose(GameObject button = null)
        {
        }


        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            InvitationManager.OnApplyUserBack -= OnApplyUserBack;
            UIEventListener.Get(_automaticButton.gameObject).onClick -= OnAutomaticClick;
            InvitationManager.OnAutomatic -= OnAutomatic;
        }

        public override void OnEnable()
        {
            InvitationManager.OnApplyUserBack += OnApplyUserBack;
            UIEventListener.Get(_automaticButton.gameObject).onClick += OnAutomaticClick;
            InvitationManager.OnAutomatic += OnAutomatic;
        }

        private void OnAutomatic()
        {
            // The toggle follows the server state, not the click, so a failed request leaves it
            // unchanged.
            _automaticButton.selected = InvitationManager.isAutomatic;
        }

        private void OnAutomaticClick(GameObject go)
        {
            InvitationManager.ReqAutomatic(!InvitationManager.isAutomatic);
        }

        private void OnApplyUserBack(uint obj)
        {
            // A full reinit after each reply resets the scroll to the start.
            RefreshTaskList(true);
        }

        public override void Start()
        {
        }
    }

}

/*
 * Shows a scrolling list built from InvitationManager.masterList and lets the player submit the
 * text in an input field through InvitationManager.ReqBuidUser. Init empties the list and asks the
 * manager for the master list. The reply arrives through OnMasterListBack, which wraps each entry
 * and fills the scroll view. Manager events and the button click are attached in OnEnable and
 * detached in OnDisable, so replies are only handled while the panel is enabled. A true reply to
 * the submit hides the panel.
 */
using Dalnoro.App.UI;
using Dalnoro.App.Invitation;
using UnityEngine;
using Dalnoro.Mount;
using System.Collections.Generic;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class InvitationBuildPanel : IGameHotFixPanelInterface
    {
        GameObject InvitationBuildItem;

        HotfixCurrencyLoopScrollView _sv;

        GameObject _noPlayersLabel;

        PrefabMount _prefabMount;

        GameObject _buidButton;

        UIInput _inputLabel;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            _noPlayersLabel = transform.Find("NoPlayersLabel").gameObject;
            InvitationBuildItem = _prefabMount.GetGameObject("InvitationBuildItem");
            _sv = this.transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // Rows use the Grid child's cell size when a UIGrid is present; without one, each row
            // falls back to 200 by 200.
            if (grid != null)
            {
                _sv.ConfigScrollView(InvitationBuildItem, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, 1);
            }
            else
            {
                _sv.ConfigScrollView(InvitationBuildItem, ArrangeDirection.Vertical, 200, 200, 0, 1);
            }
            _inputLabel = transform.Find("InputLabel").GetComponent<UIInput>();
            _buidButton = transform.Find("BuidButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Clearing with null first keeps the previous list from showing while the new master
            // list is requested.
            _sv.Init(null);
            InvitationManager.ReqMasterList();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_buidButton).onClick -= OnBuidClick;
            // Mirrors OnEnable; a handler added without its matching removal would fire once for
            // each extra subscription.
            InvitationManager.OnMasterListBack -= OnMasterListBack;
            InvitationManager.OnBuidUserBack -= OnBuidUserBack;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buidButton).onClick += OnBuidClick;
            InvitationManager.OnMasterListBack += OnMasterListBack;
            InvitationManager.OnBuidUserBack += OnBuidUserBack;
        }

        /// <summary>
        /// Only a true result closes the panel; on false it stays open and the typed text is left
        /// in place.
        /// </summary>
        void OnBuidUserBack(bool isAdd)
        {
            if (isAdd)
            {
                UIManager.HideModule("InvitationBuildPanel");
            }
        }

        void OnMasterListBack()
        {
            // Each entry is stored under the "info" key of the row data. With an empty master list
            // the scroll view gets an empty list and the no-players label is shown.
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            List<InvitationApplyInfo> masList = InvitationManager.masterList;
            for (int i = 0; i < masList.Count; i++)
            {
                InvitationApplyInfo def = masList[i];
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = def;
                infos.Add(info);
            }
            _sv.Init(infos);
            _noPlayersLabel.SetActive(infos.Count <= 0);
        }

        void OnBuidClick(GameObject go)
        {
            // An empty input sends no request.
            if (!string.IsNullOrEmpty(_inputLabel.value))
            {
                InvitationManager.ReqBuidUser(_inputLabel.value);
            }
        }

        public override void Start()
        {
        }
    }
}

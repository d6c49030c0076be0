/*
 * Builds the invitation achievement list. Awake sets up the row prefab so each loop item runs
 * InvitationTaskSubItem, then sets up a vertical loop scroll view. Init takes an object array
 * holding the invitation info and the achievement progress. RefreshTaskList makes one row per
 * achievement definition, packing the shared objects under the "info", "def" and "user" keys the
 * row reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Invitation;
using Dalnoro.App.UI;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class InvitationTaskSubPanel : IGameHotFixPanelInterface
    {
        private GameObject InvitationTaskSubItem;

        private InvitationAchieveInfo _achieveInfo;
        private InvitationInfo _invitationInfo;
        private HotfixCurrencyLoopScrollView _taskSv;
        private PrefabMount _prefabMount;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            InvitationTaskSubItem = _prefabMount.GetGameObject("InvitationTaskSubItem");
            // The loop item creates its logic class from hotfixName. It is added only when
            // missing, so the same prefab never gets a second one.
            if (InvitationTaskSubItem.GetComponent<HotfixCurrencyLoopBaseItem>() == null) {
                InvitationTaskSubItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(Dalnoro.Module.InvitationTaskSubItem).Name;
            }

            _taskSv = transform.Find("TaskSv").AddComponent<HotfixCurrencyLoopScrollView>();
            _taskSv.isImmediately = true;
            _taskSv.immediatelyNum = 6;
            // Same argument layout as ItemListPanel, which passes a grid's cell width and height
            // here, so 360 and 65 set the row cell size.
            _taskSv.ConfigScrollView(InvitationTaskSubItem, ArrangeDirection.Vertical, 360, 65);
        }

        public override void Init(object obj = null, bool isResume = false){
            // Expects index 0 to hold the InvitationInfo and index 1 the InvitationAchieveInfo. A
            // shorter array throws. A wrong type gives null, and then the list is not rebuilt, so
            // the previous rows remain.
            if (obj is object[]) {
                var args = obj as object[];
                _invitationInfo = args[0] as InvitationInfo;
                _achieveInfo = args[1] as InvitationAchieveInfo;
                if (_achieveInfo!=null && _invitationInfo!=null) {
                    RefreshTaskList();
                }
            }
        }

        private void RefreshTaskList() {
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();

            if (_achieveInfo != null) {
                // Rows follow defList order. Every row shares the same progress and invitation
                // objects; only "def" differs.
                for (int i = 0; i < _achieveInfo.defList.Count; i++) {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = _achieveInfo;
                    info.hotfixExtendedDict["def"] = _achieveInfo.defList[i];
                    info.hotfixExtendedDict["user"] = _invitationInfo;
                    infos.Add(info);
                }
            }
            _taskSv.Init(infos);
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {
        }
    }
}

/*
 * Builds the invitation panel: an invitation list and a task list, each in a hotfix loop scroll
 * view, plus the player's own item, the referrer item, and help and apply buttons. Awake wires the
 * prefabs and child items, and Init draws everything through InitUI. Replies from
 * InvitationManager and QuestManager redraw only the list they affect. When invitation data is not
 * loaded yet, InitUI asks InvitationManager to load it and runs again from OnInfoInitBack, which
 * OnEnable subscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Invitation;
using Dalnoro.App.Loader;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class InvitationPanel : IGameHotFixPanelInterface
    {
        GameObject InvitationAchieveItem;
        GameObject InvitationItem;

        GameObject _helpButton;

        UILabel _numLabel;
        UILabel _stepLabel;
        UILabel _taskLabel;


        HotfixCurrencyLoopScrollView _invitationSv;
        HotfixCurrencyLoopScrollView _taskSv;

        InvitationMyItem _myItem;
        InvitationReferrerItem _referrerItem;

        GameObject _applyButton;
        PrefabMount _prefabMount;

        public override void Awake()
        {
            this.maskClickClose = false;
            this._prefabMount = transform.GetComponent<PrefabMount>();
            // Row prefabs come from the PrefabMount on this panel, not from child lookups.
            this.InvitationAchieveItem = this._prefabMount.GetGameObject("InvitationAchieveItem");
            this.InvitationItem = this._prefabMount.GetGameObject("InvitationItem");
            // Tags the invitation row prefab with the hotfix class name, so rows built from it run
            // InvitationItem. The null check adds the component only when the prefab has none.
            if (this.InvitationItem.GetComponent<HotfixCurrencyLoopBaseItem>() == null)
            {
                this.InvitationItem.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(InvitationItem).Name;
            }

            this._invitationSv = this.transform.Find("InvitationSv").AddComponent<HotfixCurrencyLoopScrollView>();
            
            this._invitationSv.isImmediately = true;
            this._invitationSv.immediatelyNum = 6;
            this._invitationSv.ConfigScrollView(this.InvitationItem, ArrangeDirection.Vertical, 285, 200, 0, 2, false);

            this._taskSv = this.transform.Find("TaskSv").AddComponent<HotfixCurrencyLoopScrollView>();
            this._taskSv.isImmediately = true;
            this._taskSv.immediatelyNum = 6;
            this._taskSv.ConfigScrollView(this.InvitationAchieveItem, ArrangeDirection.Vertical, 360, 120, 0, 1, false);

            // Each child item is hosted by a HotfixItem created by class name. Its logic object is
            // read back from the panel property so InitUI can call it directly.
            var vMyItem = this.transform.Find("MyItem").AddComponent<HotfixItem>();
            vMyItem.InitWithHotfixName(typeof(InvitationMyItem).Name);
            this._myItem = vMyItem.panel as InvitationMyItem;

            var vReferrerItem = this.transform.Find("ReferrerItem").AddComponent<HotfixItem>();
            vReferrerItem.InitWithHotfixName(typeof(InvitationReferrerItem).Name);
            this._referrerItem = vReferrerItem.panel as InvitationReferrerItem;

            this._helpButton = this.transform.Find("HelpButton").gameObject;
            this._stepLabel = this.transform.Find("StepLabel").GetComponent<UILabel>();
            this._taskLabel = this.transform.Find("TaskLabel").GetComponent<UILabel>();
            this._numLabel = this.transform.Find("NumLabel").GetComponent<UILabel>();

            this._applyButton = this.transform.Find("ApplyButton").gameObject;
            HotAddRedPoint(_applyButton, 10058);
        }

        private static void HotAddRedPoint(GameObject go, int type, int x = 50, int y = 20)
        {
            var vInfo = new Dalnoro.App.Notify.NotifyInfo();
            vInfo.attachObject = go;
            vInfo.type = type;
            vInfo.offsetX = x;
            vInfo.offsetY = y;
            // The widget key joins the type and the panel name, e.g. type 10058 gives
            // "10058InvitationPanel".
            UIManager.ShowWidget("NotifyRoundTip", type + "InvitationPanel", vInfo);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            InitUI();

        }

        /// <summary>
        /// The task list is drawn right away because it depends only on QuestManager. The
        /// invitation side waits until InvitationManager.isGetInfo is set.
        /// </summary>
        void InitUI()
        {
            RefreshTaskList();
            if (InvitationManager.isGetInfo)
            {
                this._myItem.Init();
                this._referrerItem.Init(InvitationManager.buidInfo);
                RefreshInvitationList();
            }
            else
            {
                // Requests the data. The reply reaches OnInfoInitBack, which calls InitUI again,
                // and that second pass takes the first branch once isGetInfo is set.
                InvitationManager.Init();
            }
        }


        private void RefreshInvitationList()
        {
            var vList = InvitationManager.infoList;
            var vShowList = new List<HotfixCurrencyLoopBaseInfo>();
            this._numLabel.text = vList.Count.ToString();
            // Counts whole days since laseTime; the int cast truncates, so 2.9 days counts as 2.
            int vTime = (int)(Dalnoro.App.TimeDate.TimeManager.GetServerLocalDateTime() - InvitationManager.laseTime).TotalDays;
            // Example: with invitationAppendTime 7 and 3 elapsed days, the label shows 4 days
            // left. At 7 or more days it shows the can-expand text.
            if (vTime >= Dalnoro.Hotfix.HotProjectDefined.invitationAppendTime)
            {
                this._stepLabel.text = LangDefined.GetText("可扩充1个徒弟") ;
            }
            else
            {
                this._stepLabel.text = string.Format(LangDefined.GetText("{0}天后可扩充1个徒弟"), Dalnoro.Hotfix.HotProjectDefined.invitationAppendTime - vTime);
            }
            // Sorts newest first by time. List.Sort works in place, so InvitationManager.infoList
            // itself is reordered.
            vList.Sort((x, y) => {
                if (x.time < y.time)
                {
                    return 1;
                }
                else if(x.time > y.time)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }

            });
            for(var i = 0;i < vList.Count; i++)
            {
                // Each entry is wrapped under the "info" key, which InvitationItem.Init reads
                // back.
                var vData = new HotfixCurrencyLoopBaseInfo();
                vData.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                vData.hotfixExtendedDict["info"] = vList[i];
                vShowList.Add(vData);
            }
            this._invitationSv.Init(vShowList,-1,false);
        }

        private void RefreshTaskList()
        {
            var vShowList = new List<HotfixCurrencyLoopBaseInfo>();
            // vList is what the task view shows. vHasGetList is every quest tagged with the
            // Invitation show type, and the label counts claimed quests against it, e.g. "2/5".
            var vList = QuestManager.GetList((AchieveShowType)HotfixAchieveShowType.Invitation);
            var vHasGetList = QuestManager.GetList().FindAll(p => (byte)p.Definition.showTag == HotfixAchieveShowType.Invitation);
            var vGetList = vHasGetList.FindAll(p => p.hasGetAward);
            this._taskLabel.text = $"{vGetList.Count}/{vHasGetList.Count}";
            vList.Sort(TaskSvList.OnCustomerSort);
            for (var i = 0; i < vList.Count; i++)
            {
                var vData = new HotfixCurrencyLoopBaseInfo();
                vData.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                vData.hotfixExtendedDict["info"] = vList[i];
                vShowList.Add(vData);
            }
            this._taskSv.Init(vShowList, -1, false);
        }



        private void OnInfoInitBack()
        {
            InitUI();
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Every removal must match a subscription in OnEnable. Otherwise a closed panel keeps
            // reacting, and handlers double on the next open.
            InvitationManager.OnInfoInitBack -= OnInfoInitBack;
            InvitationManager.OnBuidUserBack -= OnBuidUserBack;
            InvitationManager.OnDeleteUserBack -= OnDeleteUserBack;
            InvitationManager.OnApplyUserBack -= OnApplyUserBack;
            QuestManager.OnQuestAwardBack -= OnQuestAwardBack;

            UIEventListener.Get(this._helpButton).onClick -= this.OnHelpClick;
            UIEventListener.Get(this._applyButton).onClick -= this.OnApplyClick;

        }

        public override void OnEnable()
        {
            InvitationManager.OnInfoInitBack += OnInfoInitBack;
            InvitationManager.OnBuidUserBack += OnBuidUserBack;
            InvitationManager.OnDeleteUserBack += OnDeleteUserBack;
            InvitationManager.OnApplyUserBack += OnApplyUserBack;
            QuestManager.OnQuestAwardBack += OnQuestAwardBack;
            UIEventListener.Get(this._helpButton).onClick += this.OnHelpClick;
            UIEventListener.Get(this._applyButton).onClick += this.OnApplyClick;
        }

        /// <summary>
        /// Apply and delete replies change who is linked, so they redraw only the invitation list.
        /// Bind and quest award replies below redraw the task list.
        /// </summary>
        private void OnApplyUserBack(uint obj)
        {
            RefreshInvitationList();
        }

        void OnApplyClick(GameObject go)
        {
            UIManager.ShowModule("InvitationApplyPanel");
        }

        private void OnDeleteUserBack(uint obj)
        {
            RefreshInvitationList();
        }

        void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("Invitation"));
        }

        private void OnBuidUserBack(bool isAdd)
        {
            RefreshTaskList();
        }

        private void OnQuestAwardBack(List<QuestInfo> obj)
        {
            RefreshTaskList();
        }

        public override void Start()
        {

        }

    }
}

/*
 * Drives the no-team view, a three-tab group for creating a team, answering team invitations and
 * browsing teams to join. Awake finds the child widgets, attaches a recycled scroll view to the
 * invitation list and hosts FriendTeamAddTeamGroup on the TeamList child. The tab bar's selection
 * then decides which of the three roots is active. Invitation rows are rebuilt from
 * FriendTeamManager.GetInviteList on tab entry, on list replies and on the refresh event, while
 * accept outcomes remove single rows in place.
 */
using Dalnoro.App.FriendTeam;
using Dalnoro.App.UI;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App;
using Dalnoro.App.Notify;
using Dalnoro.App.Property;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    class FriendTeamNoTeamGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Tab indices follow the TabBar order: 0 is create, 1 is invitations and 2 is the team
        /// list. TabBar_OnSelectChanged switches on these values.
        /// </summary>
        private const int IndexCreateTeam = 0;
        private const int IndexInviteList = 1;
        private const int TeamList = 2;

        private GameObject inviteItemPrefab;
        private TabBar tabBar;
        private Transform createTeam;
        private UIInput input;
        private UILabel costLabel;
        private Transform confirmBtn;
        private Transform inviteList;
        private HotfixCurrencyLoopScrollView sv;
        private UIScrollView invitSV;
        private UIGrid inviteGrid;
        private Transform empty;
        private FriendTeamAddTeamGroup _addTeamGroup;
        public override void Awake()
        {
            PrefabMount mount = gameObject.GetComponent<PrefabMount>();
            inviteItemPrefab = mount.GetGameObject(typeof(FriendTeamInviteItem).Name);
            tabBar = transform.Find("TabBar").AddComponent<TabBar>();
            createTeam = transform.Find("CreateTeam");
            input = createTeam.Find("Input").GetComponent<UIInput>();
            costLabel = createTeam.Find("Cost/CostLabel").GetComponent<UILabel>();
            confirmBtn = createTeam.Find("ConfirmBtn");
            inviteList = transform.Find("InviteList");
            invitSV = inviteList.Find("Scroll View").GetComponent<UIScrollView>();
            inviteGrid = inviteList.Find("Scroll View/Grid").GetComponent<UIGrid>();
            empty = inviteList.Find("Empty");
            // The loop scroll view sits on the same object as the UIScrollView, and the grid is
            // kept only for its cell size.
            sv = invitSV.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();

            tabBar.Initialize(0);
            var item = transform.Find("TeamList").AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(FriendTeamAddTeamGroup).Name);
            // The cast depends on InitWithHotfixName having built a FriendTeamAddTeamGroup, and
            // its row prefab is then handed over from this group's PrefabMount.
            _addTeamGroup = item.panel as FriendTeamAddTeamGroup;
            _addTeamGroup.FriendTeamAddTeamItem = mount.GetGameObject("FriendTeamAddTeamItem");
            // Puts a notification round tip of type 10086 on the invitation tab's RedPoint child.
            AddNotifyInfo(tabBar.GetTabTarget(IndexInviteList).transform.Find("RedPoint").gameObject, 10086);
        }

        public void Init()
        {
            // Resets the group to the create tab whenever the owning panel re-runs Init.
            tabBar.SelectIndex = 0;
        }

        public override void OnDisable()
        {
            tabBar.OnSelectChanged -= TabBar_OnSelectChanged;
            FriendTeamManager.OnInviteAcceptSuccess -= OnInviteAcceptSuccess;
            FriendTeamManager.OnInviteAcceptError -= OnInviteAcceptError;
            FriendTeamManager.OnInvitationListBack -= OnInvitationListBack;
            UIEventListener.Get(confirmBtn).onClick -= OnClickCreateTeamBtn;
            HotfixEventUtil.RemoveEventListener("FriendTeamRefreshInviteList", OnFriendTeamInviteFailed);
        }

        public override void OnEnable()
        {
            tabBar.OnSelectChanged += TabBar_OnSelectChanged;
            FriendTeamManager.OnInviteAcceptSuccess += OnInviteAcceptSuccess;
            FriendTeamManager.OnInviteAcceptError += OnInviteAcceptError;
            FriendTeamManager.OnInvitationListBack += OnInvitationListBack;
            UIEventListener.Get(confirmBtn).onClick += OnClickCreateTeamBtn;
            HotfixEventUtil.AddEventListener("FriendTeamRefreshInviteList", OnFriendTeamInviteFailed);
        }

        private void TabBar_OnSelectChanged(int index)
        {
            // Each case leaves exactly one of the three roots active, and an index outside 0 to 2
            // changes nothing.
            switch (index)
            {
                case IndexCreateTeam:
                    createTeam.gameObject.SetActive(true);
                    inviteList.gameObject.SetActive(false);
                    _addTeamGroup.gameObject.SetActive(false);
                    // Entering the create tab clears the typed name and shows the current
                    // TeamCost.
                    input.value = string.Empty;
                    costLabel.text = FriendTeamManager.TeamCost.ToString();
                    break;

                case IndexInviteList:
                    createTeam.gameObject.SetActive(false);
                    inviteList.gameObject.SetActive(true);
                    _addTeamGroup.gameObject.SetActive(false);
                    RefreshInviteList();
                    break;

                case TeamList:
                    _addTeamGroup.gameObject.SetActive(true);
                    createTeam.gameObject.SetActive(false);
                    inviteList.gameObject.SetActive(false);
                    // The add-team group is re-initialised on every visit to the team list tab.
                    _addTeamGroup.Init();
                    break;
            }
        }

        private void AddNotifyInfo(GameObject item, int type)
        {
            NotifyInfo info = new NotifyInfo()
            {
                attachObject = item,
                type = type,
            };

            // The widget key joins this object's hash code and the type, so a hash of 12345 and
            // type 10086 give "1234510086". This gives each group instance its own tip.
            UIManager.ShowWidget("NotifyRoundTip", $"{gameObject.GetHashCode().ToString()}{info.type.ToString()}", info);
        }

        private void OnInviteAcceptSuccess(int teamid, bool accept)
        {
            // Only a declined invitation seen while the invitation tab is selected is handled. The
            // first row whose invite id equals teamid is dropped with RemoveIntoNoInit, and the
            // loop stops there, so an accepted invitation changes nothing here.
            if (tabBar.SelectIndex == IndexInviteList && !accept)
            {
                var datas = sv.datasList;
                for (int i = 0; i < datas.Count; i++)
                {
                    if ((datas[i].hotfixExtendedDict["Info"] as FriendTeamInviteInfo).id == teamid)
                    {
                        sv.RemoveIntoNoInit(datas[i]);
                        return;
                    }
                }
            }
        }

        private void OnInviteAcceptError(int teamid)
        {
            // On an accept error the matching row is dropped with RemoveInfo. This is gated on the
            // invitation list being active in the hierarchy rather than on the tab index.
            if (inviteList.gameObject.activeInHierarchy)
            {
                var datas = sv.datasList;
                for (int i = 0; i < datas.Count; i++)
                {
                    if ((datas[i].hotfixExtendedDict["Info"] as FriendTeamInviteInfo).id == teamid)
                    {
                        sv.RemoveInfo(datas[i]);
                        return;
                    }
                }
            }
        }

        private void OnInvitationListBack(List<FriendTeamInviteInfo> list)
        {
            // The list argument is ignored, and rows are rebuilt from GetInviteList only while the
            // invitation tab is selected.
            if (tabBar.SelectIndex == IndexInviteList)
            {
                RefreshInviteList();
            }
        }

        public override void Start() { }

        public override void OnDestory() { }

        /// <summary>
        /// The checks run in order and the first failure stops: feature open, then a formation
        /// present (otherwise it offers to open the formation panel), then a legal name, then an
        /// item 2 count of at least TeamCost. For example, with a TeamCost of 100 and 99 held, a
        /// tip shows and no request is sent.
        /// </summary>
        private void OnClickCreateTeamBtn(GameObject go)
        {
            if (!FriendTeamManager.IsOpen())
            {
                return;
            }

            if (!FriendTeamManager.HasFormation())
            {
                FriendTeamManager.ConfirmOpenFormationPanel();
                return;
            }

            if (!FriendTeamManager.IsLegalTeamName(input.value))
            {
                return;
            }

            if (ItemManager.GetItemCount(2u) < FriendTeamManager.TeamCost)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("勾玉不足"));
                return;
            }

            FriendTeamManager.ReqTeamOp(FriendTeamTeamOp.Create, input.value);
        }

        private void RefreshInviteList()
        {
            var datas = new List<HotfixCurrencyLoopBaseInfo>();
            var list = FriendTeamManager.GetInviteList();
            empty.gameObject.SetActive(list.Count == 0);
            for (int i = 0; i < list.Count; i++)
            {
                var info = list[i];
                var data = new HotfixCurrencyLoopBaseInfo();
                datas.Add(data);
                data.hotfixExtendedDict = new Dictionary<string, object>();
                data.hotfixExtendedDict.Add("Info", info);
            }

            // The scroll view is reconfigured on each refresh with the grid's cell width and
            // height, one column top to bottom, before the new rows are loaded.
            sv.ConfigScrollView(inviteItemPrefab, ArrangeDirection.TOP_TO_BOTTOM, inviteGrid.cellWidth, inviteGrid.cellHeight, 0, 1, false);
            sv.Init(datas, -1);
        }

        /// <summary>
        /// Bound to the "FriendTeamRefreshInviteList" event, it rebuilds the invitations only while
        /// that tab is selected.
        /// </summary>
        private void OnFriendTeamInviteFailed(object obj)
        {
            if (tabBar.SelectIndex == IndexInviteList)
            {
                RefreshInviteList();
            }
        }
    }
}

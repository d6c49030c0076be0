/*
 * Lets the player edit a team of numbered slots before saving it. Each tab is a slot, and each
 * grid item is a formation, either the player's own or one lent by another room member. A skill
 * card can be attached to the selected slot. Edits go to GearManager.temporaryList, a working copy
 * rebuilt from GearManager.teamList on every Init, so nothing is sent until OnClose finds a
 * difference and every slot passes validation. Tab index i maps to slot pos i + 1 throughout.
 * Handlers are attached in OnEnable and detached in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class GearSetPanel : Hotfix.IGameHotFixPanelInterface
    {
        private TabBar _tabBar;
        private GameObject _skill;
        private IconLoad _skillIcon;
        private UILabel _skillNameLabel;
        private UILabel _skillDesLabel;
        private GameObject _skillClear;
        private UIScrollView _sv;
        private UIGrid _grid;
        /// <summary>
        /// One GearSetItem per grid child, created in Awake; the grid never grows, so its child
        /// count caps how many formations can be listed.
        /// </summary>
        private List<GearSetItem> _itemList = new List<GearSetItem>();
        /// <summary>
        /// Head icons indexed by tab; entries may be null for tabs that never had an occupant, so
        /// every access checks both the count and null.
        /// </summary>
        private List<PlayerHeadIcon> _headList = new List<PlayerHeadIcon>();

        /// <summary>
        /// Number of items shown by the last RefreshFight; the grid is repositioned only when this
        /// changes, and Init resets it to 0 so a nonempty list is laid out again on each open.
        /// </summary>
        private int _index = 0;

        public override void Awake()
        { 
            maskClickClose = false;
            _sv = this.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                // Each grid child gets a HotfixItem hosting a GearSetItem; OnItemClick later finds
                // the item again through this component.
                HotfixItem hotfixItem = _grid.transform.GetChild(i).AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(GearSetItem).Name);
                GearSetItem item = hotfixItem.panel as GearSetItem;
                _itemList.Add(item);
            }
            _tabBar = this.transform.Find("TabBar").AddComponent<TabBar>();
            _tabBar.Initialize();
            _skill = this.transform.Find("Skill").gameObject;
            _skillNameLabel = _skill.transform.Find("NameLabel").GetComponent<UILabel>();
            _skillDesLabel = _skill.transform.Find("DesLabel").GetComponent<UILabel>();
            _skillClear = _skill.transform.Find("Clear").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (_skillIcon == null)
            {
                // The icon loader is added once, on the first Init rather than in Awake, which is
                // why ClearSkill checks it for null.
                _skillIcon = _skill.transform.Find("Icon").AddComponent<IconLoad>();
            }
            _index = 0;
            // Order matters: the working copy must exist before the tabs read it, and the items
            // must be initialized before the selection highlights one of them.
            InitTemporaryList();
            RefreshFight();
            RefreshTab();
            // A caller may pass a 1-based slot number, so 2 selects tab index 1; anything else
            // starts at the first tab.
            if (obj is int)
            {
                _tabBar.SelectIndex = (int)obj - 1;
            }
            else
            {
                _tabBar.SelectIndex = 0;
            }
        }

        private void RefreshTab()
        {
            // Tabs beyond the working copy's length are left as they are.
            for (int i = 0; i < _tabBar.items.Count; i++)
            {
                if (i < GearManager.temporaryList.Count)
                {
                    GearTeamInfo teamInfo = GearManager.temporaryList[i];
                    // userId 0 marks an empty slot.
                    if (teamInfo.userId != 0)
                    {
                        PlayerHeadIcon headIcon = null;
                        if (i < _headList.Count && _headList[i] != null)
                        {
                            headIcon = _headList[i];
                            headIcon.gameObject.SetActive(true);
                        }
                        else
                        {
                            // New icons are stored in _headList at the tab's index, so later
                            // refreshes reuse or hide them.
                            headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(_tabBar.items[i].target);
                            while (_headList.Count <= i)
                            {
                                _headList.Add(null);
                            }
                            _headList[i] = headIcon;
                        }
                        if (teamInfo.userId == UserManager.roleId)
                        {
                            headIcon.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath);
                        }
                        else
                        {
                            // A borrowed formation's head icon comes from the room roster, looked
                            // up by the slot's user id.
                            GearRoomUserInfo userInfo = GearManager.GetRoomUserInfo(teamInfo.userId);
                            if (userInfo != null)
                            {
                                headIcon.Init(userInfo.headImgId, userInfo.headBorder, userInfo.headPath);
                            }
                        }
                    }
                    else
                    {
                        // For an empty slot, an icon created earlier is cleared and hidden rather
                        // than destroyed, so a later refresh can reuse it.
                        if(i < _headList.Count && _headList[i] != null)
                        {
                            _headList[i].Clear();
                            _headList[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        private void RefreshFightPos()
        {
            // RefreshPos updates each item's pos before the comparison, so the highlight follows
            // swaps made in OnItemClick; the item in the selected slot has pos equal to the tab
            // index plus 1.
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].RefreshPos();
                if (_itemList[i].pos == _tabBar.SelectIndex + 1)
                {
                    _itemList[i].SetSelect(true);
                }
                else
                {
                    _itemList[i].SetSelect(false);
                }
            }
        }

        private void RefreshFight()
        {
            // Own formations fill the grid first, then other members' formations, until the grid
            // is full. For example, with 3 own formations, 2 lending members and 4 grid items, 3 +
            // 1 are shown.
            int shownCount = 0;
            for (int i = 0; i < GearManager.formationIds.Count; i++)
            {
                if (shownCount < _itemList.Count)
                {
                    // This uses i while Init uses shownCount. The two are equal in this loop because shownCount
                    // grows with i until the grid is full.
                    _itemList[i].gameObject.SetActive(true);
                    _itemList[shownCount].Init(UserManager.roleId, GearManager.formationIds[i]);
                    shownCount++;
                }
            }
            if (GearManager.roomInfo != null)
            {
                for (int i = 0; i < GearManager.roomInfo.list.Count; i++)
                {
                    GearRoomUserInfo userInfo = GearManager.roomInfo.list[i];
                    // Skips the player's own roster entry, already listed above, and members whose
                    // fightType is 0, which offer no formation.
                    if (userInfo.userId != UserManager.roleId && userInfo.fightType != 0 && shownCount < _itemList.Count)
                    {
                        _itemList[shownCount].gameObject.SetActive(true);
                        _itemList[shownCount].Init(userInfo.userId, userInfo.fightType);
                        shownCount++;
                    }
                }
            }
            // Items left over from an earlier, longer list are hidden.
            for (int i = shownCount; i < _itemList.Count; i++)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            // Relayout happens only when the visible count changed, so the scroll view is not
            // snapped back on every refresh.
            if (_index != shownCount)
            {
                _index = shownCount;
                _grid.Reposition();
                _sv.ResetPosition();
            }
        }

        /// <summary>
        /// Builds the working copy with exactly one entry per own formation id, so the team size
        /// follows formationIds.Count rather than teamList.Count.
        /// </summary>
        private void InitTemporaryList()
        {
            GearManager.temporaryList.Clear();
            // With no saved team, each slot gets the player's own formation of the same index, at
            // pos i + 1.
            if (GearManager.teamList.Count <= 0)
            {
                for (int i = 0; i < GearManager.formationIds.Count; i++)
                {
                    GearTeamInfo teamInfo = new GearTeamInfo();
                    teamInfo.pos = i + 1;
                    teamInfo.userId = UserManager.roleId;
                    teamInfo.fightType = GearManager.formationIds[i];
                    GearManager.temporaryList.Add(teamInfo);
                }
            }
            else
            {
                for (int i = 0; i < GearManager.formationIds.Count; i++)
                {
                    GearTeamInfo teamInfo = new GearTeamInfo();
                    if (i < GearManager.teamList.Count)
                    {
                        GearTeamInfo.CopyTo(GearManager.teamList[i], teamInfo);
                        // A card is dropped when the player owns no more of it than the slots
                        // already holding it. FindAll runs before this entry is added, so only
                        // earlier slots count. Suppose the player owns 1 of a card used by slots 0
                        // and 1. Slot 0 sees 0 earlier uses and keeps the card; slot 1 sees 1 use,
                        // and 1 <= 1 clears it.
                        if (teamInfo.skillId != 0)
                        {
                            List<GearTeamInfo> infoList = GearManager.temporaryList.FindAll(p => { return p.skillId == teamInfo.skillId; });
                            if (ItemManager.GetItemCount(teamInfo.skillId) <= infoList.Count)
                            {
                                teamInfo.skillId = 0;
                            }
                        }
                        // A borrowed formation stays only if its owner is still in the room and
                        // still lends the same fightType; otherwise the slot is emptied.
                        if (teamInfo.userId != UserManager.roleId)
                        {
                            GearRoomUserInfo roomUserInfo = GearManager.GetRoomUserInfo(teamInfo.userId);
                            if (roomUserInfo == null || roomUserInfo.fightType != teamInfo.fightType)
                            {
                                teamInfo.userId = 0;
                                teamInfo.fightType = 0;
                            }
                        }
                    }
                    else
                    {
                        // Slots past the saved team get only their pos; every other field keeps
                        // the value a new GearTeamInfo starts with.
                        teamInfo.pos = i + 1;
                    }
                    GearManager.temporaryList.Add(teamInfo);
                }
            }
        }

        public override void OnClose(GameObject button = null)
        {
            // Compares the working copy with the saved team by userId, fightType and skillId; a
            // slot with no saved counterpart also counts as a change.
            bool isChange = false;
            for (int i = 0; i < GearManager.temporaryList.Count; i++)
            {
                GearTeamInfo teamInfoT = GearManager.temporaryList[i];
                if (i < GearManager.teamList.Count)
                {
                    GearTeamInfo teamInfo = GearManager.teamList[i];
                    if (teamInfo.userId == teamInfoT.userId &&
                        teamInfo.fightType == teamInfoT.fightType &&
                        teamInfo.skillId == teamInfoT.skillId)
                    {
                        continue;
                    }
                    else
                    {
                        isChange = true;
                        break;
                    }
                }
                else
                {
                    isChange = true;
                    break;
                }
            }
            // Nothing is sent when nothing changed. Otherwise every slot must be filled, and each
            // borrowed formation must still be offered by a member in the room. The first slot
            // that fails shows a tip and stops the save, leaving the working copy untouched.
            if (isChange)
            {
                for (int i = 0; i < GearManager.temporaryList.Count; i++)
                {
                    GearTeamInfo teamInfo = GearManager.temporaryList[i];
                    if(teamInfo.userId == 0 || teamInfo.fightType == 0)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("队伍不满无法保存"));
                        return;
                    }
                    if (teamInfo.userId != UserManager.roleId)
                    {
                        GearRoomUserInfo roomUserInfo = GearManager.GetRoomUserInfo(teamInfo.userId);
                        if (roomUserInfo == null)
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("有玩家退出房间,您的队伍里使用了他的阵容,无法保存"), 2);
                            return;
                        }
                        if (roomUserInfo.fightType != teamInfo.fightType)
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("有玩家支援阵容变更,您的队伍里使用了该阵容,无法保存"), 2);
                            return;
                        }
                    }
                }
                GearManager.ReqSaveTeam();
            }
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Mirrors OnEnable one for one, so handlers never stack across repeated show and hide.
        /// </summary>
        public override void OnDisable()
        {
            UIManager.RemoveEventListener(Enums.HotfixUIModuleName.GearSkillSelectPanel, "OnClose", OnSkillClose);
            UIManager.RemoveEventListener(Enums.HotfixUIModuleName.GearHerosPanel, "OnClose", OnHeroClose);
            _tabBar.OnSelectChanged -= OnSelectChanged;
            // Leaves no tab selected while hidden; the selection handler is already detached here,
            // and OnSelectChanged ignores negative indices anyway.
            _tabBar.SelectIndex = -1;
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
            UIEventListener.Get(_skillClear).onClick -= OnSkillClearClick;
            UIEventListener.Get(_skill).onClick -= OnSkillClick;
        }

        public override void OnEnable()
        {
            UIManager.AddEventListener(Enums.HotfixUIModuleName.GearSkillSelectPanel, "OnClose", OnSkillClose);
            UIManager.AddEventListener(Enums.HotfixUIModuleName.GearHerosPanel, "OnClose", OnHeroClose);
            _tabBar.OnSelectChanged += OnSelectChanged;
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
            UIEventListener.Get(_skillClear).onClick += OnSkillClearClick;
            UIEventListener.Get(_skill).onClick += OnSkillClick;
        }

        /// <summary>
        /// Runs when the skill select panel closes. It re-reads skillId from the selected slot, the
        /// same object OnSkillClick handed to that panel, and redraws the skill area.
        /// </summary>
        private void OnSkillClose(object obj)
        {
            if(_tabBar.SelectIndex >= 0 && _tabBar.SelectIndex < GearManager.temporaryList.Count)
            {
                GearTeamInfo teamInfo = GearManager.temporaryList[_tabBar.SelectIndex];
                if (teamInfo.skillId != 0)
                {
                    SetSkill(GearDefined.GetInstance().GetSkillDef(teamInfo.skillId));
                }
                else
                {
                    ClearSkill();
                }
            }
        }

        private void OnSkillClick(GameObject go)
        {
            if (_tabBar.SelectIndex >= 0 && _tabBar.SelectIndex < GearManager.temporaryList.Count)
            {
                GearTeamInfo teamInfo = GearManager.temporaryList[_tabBar.SelectIndex];
                UIManager.ShowModule(Enums.HotfixUIModuleName.GearSkillSelectPanel, teamInfo);
            }
        }

        private void OnSkillClearClick(GameObject go)
        {
            if (_tabBar.SelectIndex >= 0 && _tabBar.SelectIndex < GearManager.temporaryList.Count)
            {
                // The skill display is reset even when no slot is selected.
                GearManager.temporaryList[_tabBar.SelectIndex].skillId = 0;
            }
            ClearSkill();
        }

        /// <summary>
        /// Clicking a formation assigns it to the selected slot; clicking the item that already
        /// sits in the selected slot does nothing.
        /// </summary>
        private void OnItemClick(GameObject go)
        {
            HotfixItem item = go.GetComponent<HotfixItem>();
            if(item != null && item.panel is GearSetItem)
            {
                GearSetItem setItem = item.panel as GearSetItem;
                if (setItem.pos != _tabBar.SelectIndex + 1 && _tabBar.SelectIndex < GearManager.temporaryList.Count)
                {
                    GearTeamInfo teamInfo = GearManager.temporaryList[_tabBar.SelectIndex];
                    // A pos of 0 means the item is in no slot. Otherwise the two slots exchange
                    // owner and formation while each keeps its own skill card. With tab 0 selected
                    // (pos 1), clicking the item at pos 3 swaps slots 1 and 3.
                    if (teamInfo != null && setItem.pos != 0)
                    {
                        GearTeamInfo teamInfoT = GearManager.temporaryList.Find(p => { return p.pos == setItem.pos; });
                        if(teamInfoT != null)
                        {
                            uint userId = teamInfo.userId;
                            int fightTye = teamInfo.fightType;
                            teamInfo.userId = teamInfoT.userId;
                            teamInfo.fightType = teamInfoT.fightType;

                            teamInfoT.userId = userId;
                            teamInfoT.fightType = fightTye;

                            RefreshFightPos();
                            RefreshTab();
                        }
                    }
                    else if (teamInfo != null)
                    {
                        teamInfo.userId = setItem.userId;
                        teamInfo.fightType = setItem.fightType;

                        RefreshFightPos();
                        RefreshTab();
                    }
                }
            }
        }

        /// <summary>
        /// obj is the new tab index; the grid item whose pos equals obj + 1 is highlighted, and
        /// that slot's skill card is shown.
        /// </summary>
        private void OnSelectChanged(int obj)
        {
            if (obj < 0)
            {
                return;
            }

            for (int i = 0; i < _itemList.Count; i++)
            {
                if (_itemList[i].pos == obj + 1)
                {
                    _itemList[i].SetSelect(true);
                }
                else
                {
                    _itemList[i].SetSelect(false);
                }
            }

            if (obj < GearManager.temporaryList.Count)
            {
                GearTeamInfo teamInfo = GearManager.temporaryList[obj];
                if (teamInfo.skillId != 0)
                {
                    SetSkill(GearDefined.GetInstance().GetSkillDef(teamInfo.skillId));
                }
                else
                {
                    ClearSkill();
                }
            }
        }

        /// <summary>
        /// The skill id doubles as an item id for the icon, matching the owned-count check in
        /// InitTemporaryList; a null definition leaves the previous display unchanged.
        /// </summary>
        private void SetSkill(GearSkillDefinition skillDef)
        {
            if (skillDef != null)
            {
                _skillNameLabel.text = skillDef.name;
                ItemDefinition itemDef = ItemDefined.GetInstance().GetItemDefinition(skillDef.id);
                if (itemDef != null)
                {
                    _skillIcon.Init("Icon/Prop", itemDef.iconId);
                }
                _skillDesLabel.text = skillDef.kitsDes;
                _skillClear.SetActive(true);
            }
        }

        /// <summary>
        /// Resets the skill area to the placeholder label with no description and hides the clear
        /// button.
        /// </summary>
        private void ClearSkill()
        {
            if (_skillIcon != null)
            {
                _skillIcon.Clear();
            }
            _skillNameLabel.text = LangDefined.GetText("设置技能卡");
            _skillDesLabel.text = string.Empty;
            _skillClear.SetActive(false);
        }

        /// <summary>
        /// Runs when the hero panel closes, using the same comparison as OnClose; it refreshes only
        /// if the working copy now differs from the saved team.
        /// </summary>
        private void OnHeroClose(object obj)
        {
            bool isChange = false;
            for (int i = 0; i < GearManager.temporaryList.Count; i++)
            {
                GearTeamInfo teamInfoT = GearManager.temporaryList[i];
                if (i < GearManager.teamList.Count)
                {
                    GearTeamInfo teamInfo = GearManager.teamList[i];
                    if (teamInfo.userId == teamInfoT.userId &&
                        teamInfo.fightType == teamInfoT.fightType && 
                        teamInfo.skillId == teamInfoT.skillId)
                    {
                        continue;
                    }
                    else
                    {
                        isChange = true;
                        break;
                    }
                }
                else
                {
                    isChange = true;
                    break;
                }
            }

            if (isChange)
            {
                RefreshFightPos();
                RefreshTab();
            }
        }

        public override void Start()
        {
        }
    }
}

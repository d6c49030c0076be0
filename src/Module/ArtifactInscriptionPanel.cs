/*
 * Shows an equipment item's inscription tree and lets the player pick a stone to see its
 * attributes and act on it. Definitions for the item are grouped into tiers by sequenceId, and
 * each tier is drawn by a group widget. Init takes the EquipInfo and an optional HeroInfo, builds
 * tiers through SetInfo, lays them out in RefreshList, then refreshes the skill slot and scrolls
 * to the selected stone. With a hero, the buttons open the inscription confirm panel or send a
 * change request. Without a hero, the change button rewrites the activation list locally as a
 * preview. Enhancement manager events re-read the inscription state and refresh groups, totals,
 * skill and buttons in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Qingame;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.Cache;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// Awake binds widgets once, OnEnable and OnDisable pair every subscription, and Init resets
    /// the per-open state so the same instance can be opened again with other equipment.
    /// </summary>
    public class ArtifactInscriptionPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Prefab template for a single stone; it is handed to each group panel, fixed or created
        /// at runtime.
        /// </summary>
        private GameObject ArtifactInscriptionItem;
        /// <summary>
        /// Prefab template that GetGroup instantiates when the fixed groups run out.
        /// </summary>
        private GameObject ArtifactInscriptionGroup;
        private UIScrollView _sv;
        private GameObject _group;
        private UILabel _attrLabel;
        private UILabel _selectLabel;
        private CommonIcon _icon;
        private UILabel _nameLabel;
        private GameObject _inscriptionButton;
        private GameObject _changeButton;
        private GameObject _helpButton;
        private GameObject _res;
        private GameObject _skill;
        private GameObject _skillButton;
        /// <summary>
        /// Skill id last shown in the skill slot; RefreshSkill compares against it to pick the
        /// unlock or change effect, and 0 means no skill shown.
        /// </summary>
        private uint _skillId;
        private IconLoad _skillIcon;
        private GameObject _skillLock;
        private GameObject _skillEffect;
        private GameObject _skillUnlock;
        private EquipInfo _equipInfo;
        /// <summary>
        /// Inscription state read from _equipInfo; null means nothing inscribed, and in preview
        /// mode OnChangeClick edits its activationList directly.
        /// </summary>
        private EquipInscriptionInfo _equipInscription;
        /// <summary>
        /// Null when opened without a hero, which puts the panel in preview mode: no resource bar,
        /// and the change button rewrites state locally instead of sending a request.
        /// </summary>
        private HeroInfo _heroInfo;
        /// <summary>
        /// Currently highlighted stone; group panels may set it during RefreshList, and Init
        /// scrolls to it.
        /// </summary>
        private ArtifactInscriptionItem _selectItem;
        /// <summary>
        /// Tier holding a skill-granting definition; when several tiers have one, the last tier
        /// seen in SetInfo wins.
        /// </summary>
        private ArtifactInscriptionListInfo _skillInfo;
        private Coroutine _coroutine;
        /// <summary>
        /// Preview path choices as (sequenceId, index into that tier) pairs, kept sorted by
        /// sequenceId; only filled when there is no hero.
        /// </summary>
        private List<ArtifactInscriptionLookPath> _selectDict = new List<ArtifactInscriptionLookPath>();
        /// <summary>
        /// Groups already placed in the prefab, used for the leading tiers until the first
        /// branching tier.
        /// </summary>
        private List<ArtifactInscriptionGroup> _groupFixedList = new List<ArtifactInscriptionGroup>();
        /// <summary>
        /// Groups created at runtime by GetGroup; kept and reused across refreshes, and hidden when
        /// unused.
        /// </summary>
        private List<ArtifactInscriptionGroup> _groupList = new List<ArtifactInscriptionGroup>();
        /// <summary>
        /// Tiers in the order their sequenceId first appears in the definition list.
        /// </summary>
        private List<ArtifactInscriptionListInfo> _infoList = new List<ArtifactInscriptionListInfo>();

        public override void Awake()
        {
            maskClickClose = false;
            PrefabMount prefabMount = transform.GetComponent<PrefabMount>();
            ArtifactInscriptionItem = prefabMount.GetGameObject("ArtifactInscriptionItem");
            ArtifactInscriptionGroup = prefabMount.GetGameObject("ArtifactInscriptionGroup");
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _group = _sv.transform.Find("Group").gameObject;

            // Only children named ArtifactInscriptionGroup0 up to ArtifactInscriptionGroup(N-1),
            // where N is the child count, are taken, in index order. Missing names are skipped, so
            // a list index matches the name suffix only when the names are contiguous.
            for(int i = 0;i < _group.transform.childCount;i++)
            {
                Transform trans = _group.transform.Find("ArtifactInscriptionGroup" + i);
                if (trans != null)
                {
                    // Each fixed group gets a hotfix wrapper and the item template; its click
                    // callback is attached later in OnEnable.
                    var item = trans.AddComponent<HotfixItem>();
                    item.InitWithHotfixName(typeof(ArtifactInscriptionGroup).Name);
                    ArtifactInscriptionGroup panel = item.panel as ArtifactInscriptionGroup;
                    panel.ArtifactInscriptionItem = ArtifactInscriptionItem;
                    _groupFixedList.Add(panel);
                }
            }
            _attrLabel = transform.Find("AttrLabel").GetComponent<UILabel>();
            _selectLabel = transform.Find("SelectLabel").GetComponent<UILabel>();
            _nameLabel = transform.Find("Icon/NameLabel").GetComponent<UILabel>();
            _inscriptionButton = transform.Find("InscriptionButton").gameObject;
            _changeButton = transform.Find("ChangeButton").gameObject;
            _helpButton = transform.Find("HelpButton").gameObject;
            _res = transform.Find("Res").gameObject;
            _skill = transform.Find("Skill").gameObject;
            _skillLock = _skill.transform.Find("Lock").gameObject;
            _skillIcon = _skill.transform.Find("Icon").AddComponent<IconLoad>();
            _skillEffect = _skill.transform.Find("Effect").gameObject;
            _skillUnlock = _skill.transform.Find("Unlock").gameObject;
            // Both skill animations start hidden; RefreshSkill turns one on only on the refresh
            // where the shown skill changes.
            _skillUnlock.SetActive(false);
            _skillEffect.SetActive(false);
            _skillButton = transform.Find("SkillButton").gameObject;
        }

        /// <summary>
        /// Shows the shared resources toolbar under _res for the given item ids. The widget key is
        /// prefixed with this module's name, so Init's HideWidget call with the same key removes
        /// this bar.
        /// </summary>
        private void AddBar(params uint[] ids)
        {
            List<ResourcesBarItemInfo> list = ComponentUtil.CreateResourceBar(ids);
            ResourcesToolBarInfo resourcesToolBarInfo = new ResourcesToolBarInfo();
            resourcesToolBarInfo.parent = _res;
            resourcesToolBarInfo.infoList = list;
            UIManager.ShowWidget("ResourcesToolBar", HotfixUIModuleName.ArtifactInscriptionPanel + "ResourcesToolBar", resourcesToolBarInfo, "tl", 0, 0);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Per-open state is cleared, so a reopened panel starts with no preview path and no
            // selection, and with no hero unless one is passed.
            _selectDict.Clear();
            _selectItem = null;
            _heroInfo = null;
            // OnDisable returns the icon to the pool and nulls it, so after each disable a fresh
            // pooled icon is fetched here.
            if (_icon == null) _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
            // Expects object[] { EquipInfo, HeroInfo (optional) }. Any other argument keeps
            // _equipInfo from the previous open, and _equipInfo must end up non-null because its
            // definition is read directly below.
            if (obj is object[])
            {
                object[] objs = obj as object[];
                _equipInfo = objs[0] as EquipInfo;
                if (objs.Length >= 2)
                {
                    _heroInfo = objs[1] as HeroInfo;
                }
            }
            _icon.Init(_equipInfo);
            _nameLabel.text = _equipInfo.definition.name;
            _equipInscription = HotEquipInfoUtil.GetEquipInscriptionInfo(_equipInfo);
            _attrLabel.text = GetAllAttr(_equipInscription);
            // RefreshList may set _selectItem from the group panels, which is why the selection
            // was cleared above and is tested after this call.
            RefreshList();
            RefreshSkill(false);
            // Any pending scroll coroutine from a previous open is stopped before a new one may
            // start.
            if (_coroutine != null){Tick.StopCoroutineInvoke(_coroutine);_coroutine = null;}
            if (_selectItem != null)
            {               
                SelectItem(_selectItem);
                // Moves the scroll view by the negative of the stone's x in UI-root space so the
                // stone lands at the root origin, then clamps horizontally only.
                // StartCoroutineInvoke repeats the same move one frame later if the stone is still
                // active.
                Vector3 pos = UIManager.WorldToRootPoint(new Vector3(_selectItem.transform.position.x, 0, 0));
                _sv.MoveRelative(new Vector3(-pos.x, 0, 0));
                _sv.RestrictWithinBounds(true, true, false);
                _coroutine = Tick.StartCoroutineInvoke(StartCoroutineInvoke());
            }
            // The resource bar for the enhancement item appears only with a hero; otherwise any
            // bar left from an earlier open is hidden.
            if (_heroInfo != null)
            {
                AddBar(Dalnoro.Enums.HotfixItemFixedId.ArtifactEnhance);
            }
            else
            {
                UIManager.HideWidget("ResourcesToolBar", HotfixUIModuleName.ArtifactInscriptionPanel + "ResourcesToolBar");
            }
        }

        /// <summary>
        /// Waits one frame, then redoes Init's centering move if the selected stone still exists
        /// and is active.
        /// </summary>
        private IEnumerator StartCoroutineInvoke()
        {
            yield return null;
            if (_selectItem != null && _selectItem.gameObject.activeSelf)
            {
                Vector3 pos = UIManager.WorldToRootPoint(new Vector3(_selectItem.transform.position.x, 0, 0));
                _sv.MoveRelative(new Vector3(-pos.x, 0, 0));
                _sv.RestrictWithinBounds(true, true, false);
            }
        }

        /// <summary>
        /// Drives the skill slot from _skillInfo. The slot is hidden when no tier grants a skill,
        /// and locked when none of that tier's skill stones is activated. Otherwise it shows the
        /// icon and tip of the first activated skill stone. Example: with _skillId 0, activating a
        /// stone with skill 501 shows Unlock; switching later to 502 shows Effect.
        /// </summary>
        private void RefreshSkill(bool isEffect)
        {
            // Both effects are reset on each call, so one stays visible only after the refresh in
            // which the skill id changed.
            _skillUnlock.SetActive(false);
            _skillEffect.SetActive(false);
            if (_skillInfo != null && _skillInfo.list.Count > 0)
            {
                _skill.SetActive(true);
                uint skillid = 0;
                bool isCheck = false;
                for (int i = 0; i < _skillInfo.list.Count; i++)
                {
                    var skillTemp = _skillInfo.list[i];
                    // The skill comes from the first stone in the tier that both has a skill and
                    // is in activationList; a null inscription matches nothing.
                    if (skillTemp.def.skill != 0 && _equipInscription != null && _equipInscription.activationList.Contains(skillTemp.def.stoneId))
                    {
                        skillid = skillTemp.def.skill;
                        isCheck = true;
                        break;
                    }
                }
                if (isCheck)
                {
                    SkillDefinition skillDef = SkillDefined.GetInstance().GetSkillDefinition(skillid);
                    if (skillDef != null)
                    {
                        _skillIcon.Init("Icon/Skill", skillDef.iconId);
                        TipsManager.RegisterClick("SkillTipsSkin", _skill, 2, skillDef);
                        if (_skillId != skillid)
                        {
                            if (_skillId == 0)
                            {
                                _skillUnlock.SetActive(true);
                            }
                            else
                            {
                                _skillEffect.SetActive(true);
                            }
                        }
                        _skillId = skillid;
                    }
                }
                else
                {
                    // No activated skill stone: the icon and tip are cleared and _skillId is
                    // reset, so the next activation counts as an unlock.
                    _skillIcon.Clear();
                    TipsManager.UnRegister(_skill.gameObject);
                    _skillId = 0;
                }
                // The lock overlay is the inverse of whether an activated skill stone was found.
                _skillLock.SetActive(!isCheck);
            }
            else
            {
                _skill.SetActive(false);
                _skillId = 0;
            }
        }

        /// <summary>
        /// Builds tiers for the equipment and assigns each one to a group widget. Tiers use fixed
        /// groups by tier index until the first tier with more than one option. Because effectFixed
        /// never resets, every later tier uses a runtime group. Example: tier sizes [1,1,2,1] with
        /// three fixed groups give fixed0, fixed1, runtime0, runtime1.
        /// </summary>
        private void RefreshList()
        {
            List<ArtifactEnhanceDefinition> list = ArtifactEnhanceDefined.GetInstance().GetDefList(_equipInfo.equipId);
            SetInfo(list);
            ArtifactInscriptionGroup effectGroup = null;
            bool effectFixed = false;
            int groupIndex = 0;
            // All groups are cleared and hidden first. GetFixedGroup and GetGroup reactivate only
            // the groups used, and info == null marks a group as unused for the update loops in
            // the event handlers.
            for (int j = 0; j < _groupFixedList.Count;j++)
            {
                _groupFixedList[j].info = null;
                _groupFixedList[j].gameObject.SetActive(false);
            }
            for (int j = 0; j < _groupList.Count; j++)
            {
                _groupList[j].info = null;
                _groupList[j].gameObject.SetActive(false);
            }
            for (int i = 0; i < _infoList.Count; i++)
            {
                ArtifactInscriptionListInfo info = _infoList[i];
                if (info.list.Count > 1)
                {
                    effectFixed = true;
                }
                ArtifactInscriptionGroup panel = null;
                if (!effectFixed)
                {
                    // A null result means there are more single-option tiers than fixed groups, so
                    // the tier falls through to a runtime group.
                    panel = GetFixedGroup(i);
                }
                if (panel == null)
                {
                    panel = GetGroup(groupIndex);
                    groupIndex++;
                }
                panel.Init(info, _equipInscription);
                // A runtime group is positioned from the previous group's local position,
                // background state and pos, so consecutive runtime groups chain one after another.
                if (panel.isAdd && effectGroup != null)
                {
                    panel.SetPos(effectGroup.transform.localPosition, effectGroup.IsShowBg);
                    panel.SetArrow(effectGroup.pos);
                }
                // Each group may swap in its own selected stone; the value left after the last
                // group is what Init selects and scrolls to.
                _selectItem = panel.GetSelectItem(_selectItem);
                effectGroup = panel;
            }
            _sv.ResetPosition();
        }

        /// <summary>
        /// Groups the definitions into _infoList by sequenceId, then links each option of a tier to
        /// every option of the next tier through subList. Example: definitions with sequenceIds 1,
        /// 2, 2 give tier 1 {a} and tier 2 {b, c}, and a.subList gains b and c. The last tier gets
        /// no successors.
        /// </summary>
        private void SetInfo(List<ArtifactEnhanceDefinition> list)
        {
            _infoList.Clear();
            // _skillInfo is recomputed on each build, so it ends up null when no definition
            // carries a skill.
            _skillInfo = null;
            for (int i = 0; i < list.Count; i++)
            {
                ArtifactEnhanceDefinition def = list[i];
                ArtifactInscriptionInfo defInfo = new ArtifactInscriptionInfo(def);
                ArtifactInscriptionListInfo info = _infoList.Find(p => p.sequenceId == def.sequenceId);
                if (info == null)
                {
                    info = new ArtifactInscriptionListInfo();
                    info.sequenceId = def.sequenceId;
                    _infoList.Add(info);
                }
                info.list.Add(defInfo);
                // Any later tier holding a skill definition replaces an earlier one in _skillInfo.
                if (defInfo.def.skill != 0)
                {
                    _skillInfo = info;
                }
            }
            for (int i = 0; i < _infoList.Count - 1; i++)
            {
                ArtifactInscriptionListInfo listInfo0 = _infoList[i];
                ArtifactInscriptionListInfo listInfo1 = _infoList[i + 1];
                for (int j = 0; j < listInfo0.list.Count; j++)
                {
                    // subList is appended to; each call creates new ArtifactInscriptionInfo
                    // objects, so the lists do not carry entries over from earlier builds.
                    listInfo0.list[j].subList.AddRange(listInfo1.list);
                }
            }
        }

        /// <summary>
        /// Returns and shows the fixed group at the tier index, or null when the prefab has fewer
        /// fixed groups.
        /// </summary>
        public ArtifactInscriptionGroup GetFixedGroup(int index)
        {
            if (index < _groupFixedList.Count)
            {
                ArtifactInscriptionGroup panel = _groupFixedList[index];
                panel.gameObject.SetActive(true);
                return panel;
            }
            return null;
        }

        /// <summary>
        /// Returns the runtime group at index, reusing one from an earlier refresh when present;
        /// otherwise it instantiates the group prefab under _group. New groups are flagged isAdd,
        /// which RefreshList uses to chain their position. They get the click callback here,
        /// because OnEnable only wires groups that existed when it ran.
        /// </summary>
        public ArtifactInscriptionGroup GetGroup(int index)
        {
            if (index < _groupList.Count)
            {
                ArtifactInscriptionGroup panel = _groupList[index];
                panel.gameObject.SetActive(true);
                return panel;
            }
            HotfixItem item = NGUITools.AddChild(_group, ArtifactInscriptionGroup).GetComponent<HotfixItem>();
            // The instantiated prefab may already carry an initialized hotfix panel; it is
            // initialized only when it does not.
            if (item.panel == null)
            {
                item.InitWithHotfixName(typeof(ArtifactInscriptionGroup).Name);
            }
            ArtifactInscriptionGroup panel1 = item.panel as ArtifactInscriptionGroup;
            panel1.ArtifactInscriptionItem = ArtifactInscriptionItem;
            panel1.isAdd = true;
            panel1.callBack = OnItemClick;
            _groupList.Add(panel1);
            return panel1;
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Undoes everything OnEnable attached, stops the scroll coroutine, removes tip
        /// registrations and hands the icon back to the pool.
        /// </summary>
        public override void OnDisable()
        {
            if (_coroutine != null)
            {
                Tick.StopCoroutineInvoke(_coroutine);
                _coroutine = null;
            }
            TipsManager.UnRegister(_skill.gameObject);
            TipsManager.UnRegister(_skillButton);
            UIEventListener.Get(_inscriptionButton).onClick -= OnInscriptionClick;
            UIEventListener.Get(_changeButton).onClick -= OnChangeClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            for (int i = 0; i < _groupFixedList.Count; i++)
            {
                _groupFixedList[i].callBack = null;
            }
            for (int i = 0; i < _groupList.Count; i++)
            {
                _groupList[i].callBack = null;
            }
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
            ArtifactEnhanceManager.OnArtifactEnhance -= OnArtifactEnhance;
            ArtifactEnhanceManager.OnArtifactChange -= OnArtifactChange;
        }

        /// <summary>
        /// Wires buttons, group click callbacks and enhancement events; each addition has a
        /// matching removal in OnDisable, so repeated enable and disable cycles do not stack
        /// handlers.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_inscriptionButton).onClick += OnInscriptionClick;
            UIEventListener.Get(_changeButton).onClick += OnChangeClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            for (int i = 0; i < _groupFixedList.Count; i++)
            {
                _groupFixedList[i].callBack = OnItemClick;
            }
            for (int i = 0; i < _groupList.Count; i++)
            {
                _groupList[i].callBack = OnItemClick;
            }
            ArtifactEnhanceManager.OnArtifactEnhance += OnArtifactEnhance;
            ArtifactEnhanceManager.OnArtifactChange += OnArtifactChange;
        }

        /// <summary>
        /// After a change, refreshes groups, totals and skill, then reselects the current stone so
        /// the button states match the new activation list.
        /// </summary>
        void OnArtifactChange(EquipInfo arg1, HeroInfo arg2)
        {
            RefreshArtifactChange();   
            if (_selectItem != null)
            {
                SelectItem(_selectItem);
            }
        }

        /// <summary>
        /// Re-reads the inscription state and pushes it to every group currently showing a tier. If
        /// the equipment has no inscription info, no group, label or skill is updated.
        /// </summary>
        private void RefreshArtifactChange()
        {
            if (_equipInfo != null)
            {
                _equipInscription = HotEquipInfoUtil.GetEquipInscriptionInfo(_equipInfo);
                if (_equipInscription != null)
                {
                    for (int i = 0; i < _groupFixedList.Count; i++)
                    {
                        ArtifactInscriptionGroup group = _groupFixedList[i];
                        if (group.info != null)
                        {
                            group.UpdateInfo(_equipInscription);
                        }
                    }
                    for (int i = 0; i < _groupList.Count; i++)
                    {
                        ArtifactInscriptionGroup group = _groupList[i];
                        if (group.info != null)
                        {
                            group.UpdateInfo(_equipInscription);
                        }
                    }
                    _attrLabel.text = GetAllAttr(_equipInscription);
                    RefreshSkill(true);
                }
            }
        }

        /// <summary>
        /// Works like OnArtifactChange but also re-inits the icon. It updates groups, totals and
        /// skill only when a stone is selected and the item has inscription info.
        /// </summary>
        private void OnArtifactEnhance(EquipInfo arg1, HeroInfo arg2)
        {
            if (_equipInfo != null)
            {
                _icon.Init(_equipInfo);
                _equipInscription = HotEquipInfoUtil.GetEquipInscriptionInfo(_equipInfo);
                if (_selectItem != null && _equipInscription != null)
                {
                    for (int i = 0; i < _groupFixedList.Count; i++)
                    {
                        ArtifactInscriptionGroup group = _groupFixedList[i];
                        if (group.info != null)
                        {
                            group.UpdateInfo(_equipInscription);
                        }
                    }
                    for (int i = 0; i < _groupList.Count; i++)
                    {
                        ArtifactInscriptionGroup group = _groupList[i];
                        if (group.info != null)
                        {
                            group.UpdateInfo(_equipInscription);
                        }
                    }
                    _selectItem.SetSelect(_equipInscription.activationList.Contains(_selectItem.info.def.stoneId));
                    _attrLabel.text = GetAllAttr(_equipInscription);
                    SelectItem(_selectItem);
                    RefreshSkill(true); 
                }
            }
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ArtifactEnhance"));
        }

        /// <summary>
        /// Group callback: only clicks on objects whose hotfix panel is a stone item change the
        /// selection, and clicking the already selected stone does nothing.
        /// </summary>
        void OnItemClick(GameObject go)
        {
            HotfixItem item = go.GetComponent<HotfixItem>();
            if (item.panel is ArtifactInscriptionItem)
            {
                ArtifactInscriptionItem clickItem = item.panel as ArtifactInscriptionItem;
                if (clickItem != null)
                {
                    if (_selectItem != clickItem)
                    {
                        SelectItem(clickItem);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the highlight, shows the stone's attributes and chooses the action buttons.
        /// Without a hero only Change shows, for the local preview. With a hero, an activated stone
        /// shows neither button, and a stone in a tier that already has an inscribed definition
        /// shows Change. Any other stone shows Inscription.
        /// </summary>
        void SelectItem(ArtifactInscriptionItem item)
        {
            if (_selectItem != null)
            {
                _selectItem.SetSelect(false);
            }
            _selectItem = item;
            _selectItem.SetSelect(true);
            _selectLabel.text = GetDefAttr(_selectItem.info.def);
            if (_selectItem.info.def.skill != 0)
            {
                // The skill button appears for any skill stone; when the skill definition lookup
                // returns null, no tip is registered on it.
                _skillButton.SetActive(true);
                SkillDefinition skillDef = SkillDefined.GetInstance().GetSkillDefinition(_selectItem.info.def.skill);
                if (skillDef != null)
                {
                    TipsManager.RegisterClick("SkillTipsSkin", _skillButton, 6, skillDef);
                }
            }
            else
            {
                _skillButton.SetActive(false);
            }
            if (_heroInfo == null)
            {
                _changeButton.SetActive(true);
                _inscriptionButton.SetActive(false);
            }
            else
            {
                if (_equipInscription != null && _equipInscription.activationList.Contains(_selectItem.info.def.stoneId))
                {
                    _changeButton.SetActive(false);
                    _inscriptionButton.SetActive(false);
                }
                else
                {
                    // defList is searched by sequenceId; if the stone's tier already has an
                    // inscribed definition, picking another stone in it is a swap rather than a
                    // new inscription.
                    if (_equipInscription != null && _equipInscription.defList.Find(p => p.sequenceId == _selectItem.info.def.sequenceId) != null)
                    {
                        _changeButton.SetActive(true);
                        _inscriptionButton.SetActive(false);
                    }
                    else
                    {
                        _changeButton.SetActive(false);
                        _inscriptionButton.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Formats a definition's attributes as Name+Value pairs separated by three spaces, pairing
        /// type[i] with baseValue[i]. If either array is null or they differ in length, the result
        /// is an empty string. Example: type {attack, hp} with baseValue {10, 200} gives "Attack+10
        /// Hp+200", using AttributeDefined display values.
        /// </summary>
        private string GetDefAttr(ArtifactEnhanceDefinition def)
        {
            StringBuilder sb = new StringBuilder();
            if (def.type != null && def.baseValue != null && def.type.Length == def.baseValue.Length)
            {
                for (int i = 0; i < def.type.Length; i++)
                {
                    AttributeDefinition attr = AttributeDefined.GetInstance().GetAttributeDefinition(def.type[i]);
                    if (attr != null)
                    {
                        sb.Append(AttributeDefined.GetInstance().GetName(attr.type));
                        sb.Append("+");
                        sb.Append(AttributeDefined.GetInstance().GetShowValue(attr, def.baseValue[i]));
                        if (i != def.type.Length - 1)
                        {
                            sb.Append("   ");
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same format for the item's summed attributes, in dictionary enumeration order; the
        /// counter i keeps the separator off the last pair. A null inscription gives the localized
        /// text for an uninscribed item.
        /// </summary>
        private string GetAllAttr(EquipInscriptionInfo equipInscription)
        {
            if (equipInscription == null)
            {
                return LangDefined.GetText("未铭刻");
            }
            Dictionary<AttributeDefinition, double> attr = equipInscription.GetAllAttr();
            StringBuilder sb = new StringBuilder();
            var enumerator = attr.GetEnumerator();
            int i = 0;
            while (enumerator.MoveNext())
            {
                KeyValuePair<AttributeDefinition, double> pair = enumerator.Current;
                AttributeDefinition def = pair.Key;
                sb.Append(AttributeDefined.GetInstance().GetName(def.type));
                sb.Append("+");
                sb.Append(AttributeDefined.GetInstance().GetShowValue(def, pair.Value));
                if (i != attr.Count - 1)
                {
                    sb.Append("   ");
                }
                i++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Acts only with a hero, and only for a stone that is neither activated nor in an already
        /// inscribed tier. A stone with stoneId above 1 also needs the tier sequenceId - 1
        /// inscribed. Example: a stone in tier 3 passes only if defList has sequenceId 2; otherwise
        /// a localized prerequisite-not-lit tip shows. A passing stone opens the confirm panel with
        /// equipment, hero and definition.
        /// </summary>
        private void OnInscriptionClick(GameObject go)
        {
            if (_selectItem == null)
            {
                return;
            }
            if (_heroInfo != null)
            {
                if (!(_equipInscription != null && _equipInscription.activationList.Contains(_selectItem.info.def.stoneId)))
                {
                    if (!(_equipInscription != null && _equipInscription.defList.Find(p => p.sequenceId == _selectItem.info.def.sequenceId) != null))
                    {
                        bool isPre = true;
                        if (_selectItem.info.def.stoneId > 1)
                        {
                            isPre = (_equipInscription != null && _equipInscription.defList.Find(p => p.sequenceId == _selectItem.info.def.sequenceId - 1) != null);
                        }
                        if (isPre)
                        {
                            UIManager.ShowModule(HotfixUIModuleName.ArtifactInscriptionDeterminePanel, new object[] { _equipInfo, _heroInfo, _selectItem.info.def });
                        }
                        else
                        {
                            UIManager.ShowFloatTips(LangDefined.GetText("前置铭石尚未点亮"), 1.0F);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a hero, a non-activated stone in an already inscribed tier is sent through
        /// ArtifactEnhanceManager.ReqArtifactChange. Without a hero, the method rewrites the local
        /// activation list as a preview path.
        /// </summary>
        private void OnChangeClick(GameObject go)
        {
            if (_selectItem == null)
            {
                return;
            }
            if (_heroInfo != null)
            {
                if (!(_equipInscription != null && _equipInscription.activationList.Contains(_selectItem.info.def.stoneId)))
                {
                    if (_equipInscription != null && _equipInscription.defList.Find(p => p.sequenceId == _selectItem.info.def.sequenceId) != null)
                    {
                        ArtifactEnhanceManager.ReqArtifactChange(_heroInfo, _equipInfo, _selectItem.info.def);
                    }
                }
            }
            else
            {
                if (_equipInscription != null)
                {
                    // The selected stone's tier and its position in that tier are looked up; if
                    // either is missing, nothing changes.
                    ArtifactInscriptionListInfo info = _infoList.Find(p => p.sequenceId == _selectItem.info.def.sequenceId);
                    if (info == null)
                    {
                        return;
                    }
                    int selectIndex = info.list.FindIndex(p => p.def.stoneId == _selectItem.info.def.stoneId);
                    if (selectIndex == -1)
                    {
                        return;
                    }
                    // Choices at or beyond the selected tier are dropped, so picking an earlier
                    // tier discards deeper choices. The new choice is then added, and the list is
                    // sorted ascending by sequenceId.
                    _selectDict.RemoveAll(p => p.sequenceId >= _selectItem.info.def.sequenceId);
                    _selectDict.Add(new ArtifactInscriptionLookPath(_selectItem.info.def.sequenceId, selectIndex));
                    _selectDict.Sort(SelectDictSort);
                    // Rebuilds activationList from the first tier up to the selected one. A
                    // single-option tier adds its only stone. A branching tier uses the index of
                    // the first recorded choice at or beyond that tier, and reuses it until a tier
                    // passes that choice's sequenceId. Example: with choices (3,1) and (5,0),
                    // tiers 2 and 3 take option 1, and tiers 4 and 5 take option 0.
                    _equipInscription.activationList.Clear();
                    int previousIndex = -1;
                    uint previousSequenceId = 0;
                    for (int i = 0; i < _infoList.Count; i++)
                    {
                        ArtifactInscriptionListInfo artifact = _infoList[i];
                        // The scan stops at the first tier whose sequenceId exceeds the selected
                        // one.
                        if (artifact.sequenceId > _selectItem.info.def.sequenceId)
                        {
                            break;
                        }
                        else
                        {
                            if (artifact.list.Count == 1)
                            {
                                _equipInscription.activationList.Add(artifact.list[0].def.stoneId);
                            }
                            else
                            {
                                if (previousIndex == -1 || artifact.sequenceId > previousSequenceId)
                                {
                                    ArtifactInscriptionLookPath path = _selectDict.Find(p => p.sequenceId >= artifact.sequenceId);
                                    // No recorded choice reaches this tier, so the path stops here
                                    // and deeper tiers stay inactive.
                                    if(path == null)
                                    {
                                        break;
                                    }
                                    previousSequenceId = path.sequenceId;
                                    previousIndex = path.index;
                                }
                                // When the recorded index is beyond this tier's options, this tier
                                // adds nothing but the scan continues.
                                if (previousIndex < artifact.list.Count)
                                {
                                    _equipInscription.activationList.Add(artifact.list[previousIndex].def.stoneId);
                                }
                            }
                        }
                    }
                    // defList is set to null before the state is re-read and shown;
                    // DispatchArtifactBookEnhance then broadcasts the equipment to other
                    // listeners.
                    _equipInscription.defList = null;
                    RefreshArtifactChange();
                    ArtifactEnhanceManager.DispatchArtifactBookEnhance(_equipInfo);
                }
            }
        }

        /// <summary>
        /// Ascending by sequenceId, so the Find calls in OnChangeClick return the nearest choice at
        /// or after a tier.
        /// </summary>
        private int SelectDictSort(ArtifactInscriptionLookPath x, ArtifactInscriptionLookPath y)
        {
            if (x.sequenceId > y.sequenceId)
            {
                return 1;
            }
            else if (x.sequenceId < y.sequenceId)
            {
                return -1;
            }
            return 0;
        }

        public override void Start()
        {

        }
    }
}

/*
 * Drives the detail pane for one selected pet. Init stores a PetNewInfo, and RefreshUI redraws the
 * pane from it: quality, name, level, stars, level-up cost, skills, attributes, fight power and
 * which buttons show. Awake looks up the child widgets by path once. OnEnable and OnDisable add
 * and remove the same click handlers, HotfixEventUtil events and PetNewManager callbacks, so
 * handlers are live only while the pane is enabled. Button handlers check the current pet, then
 * show a tip, open another module or send a PetNewManager request, and the matching success event
 * calls back into a refresh. Holding the level-up button chains single-level requests through Tick
 * timeouts, and after 0.6 s it reveals the one-click level-up button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;

using Qingame.Collections;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    /// <summary>
    /// Lifecycle hooks are overrides from the base type. Every widget reference is resolved from
    /// base.transform in Awake, so no other member may run before Awake.
    /// </summary>
    public class PetNewInfoGroup : IGameHotFixItemInterface
    {
        #region 私有变量

        //基础信息
        private UISprite _qualityLabel;
        private UILabel _nameLabel;
        private GameObject _upgradeBtn;
        private UILabel _levelLabel;
        private List<GameObject> _advanceList;
        private GameObject _advanceBtn;

        //升级
        private Transform _levelUpGroup;
        /// <summary>
        /// Not read by any shown method.
        /// </summary>
        public GameObject PetNewSkillItem;
        /// <summary>
        /// Prefab cloned by RefreshLevelUp when a level needs more cost rows than the Need grid
        /// already holds.
        /// </summary>
        public GameObject NeedCostItem;
        /// <summary>
        /// Grid holding the cost rows. Setting repositionNow makes NGUI lay out the rows again
        /// after some are shown or hidden.
        /// </summary>
        private UIGrid _need;
        /// <summary>
        /// Pool of cost-row wrappers, one per Need child found in Awake. It grows as RefreshLevelUp
        /// adds prefab clones, and rows are never removed, only hidden.
        /// </summary>
        private List<HotfixItem> _needCostList;
        private GameObject _levelUpBtn;
        private GameObject _levelUpMultiBtn;
        /// <summary>
        /// Levels asked for per request; it is sent to ReqLevelUpPet and shifts the cost lookup in
        /// isCanLevel. Shown code only ever sets it to 1.
        /// </summary>
        private uint _num = 1;
        /// <summary>
        /// Cost totals for the pending request, merged by AddItemCount. OnLevelUpClick and
        /// OnLevelUpEvent clear it, so it never carries totals across requests.
        /// </summary>
        private List<AwardInfoDefinition> _list = new List<AwardInfoDefinition>();

        //技能
        private Transform _skillGrid;
        /// <summary>
        /// Skill icon views in Icon0..IconN order. RefreshSkill fills them front to back.
        /// </summary>
        private List<HeroSkillItemShow> _skillList = new List<HeroSkillItemShow>();
        private GameObject _disovleBtn;

        //属性
        private UIGrid _attrGrid;
        /// <summary>
        /// Value widgets for attribute rows, index-aligned with _listLabel (name text) and
        /// _attributeLabelList (the row label itself).
        /// </summary>
        private List<NumberAddLabel> _attAddList;
        private List<UILabel> _attributeLabelList;
        private List<UILabel> _listLabel;
        /// <summary>
        /// Not read by any shown method.
        /// </summary>
        private uint _oldLevel;
        /// <summary>
        /// Fight-power display. A NumberAddLabel can count up to a new value when tweening is asked
        /// for.
        /// </summary>
        private NumberAddLabel _fightLabel;

        //其他
        private GameObject _higLevelGo;
        /// <summary>
        /// Its selected state mirrors the pet's lock flag. Clicking it only sends a request, and
        /// the display changes when NewPetLockEvent arrives.
        /// </summary>
        private ToggleButton _lockButton;
        private GameObject _downLineBtn;
        private GameObject _displaceBtn;
        private GameObject _attrOpenButton;

        //连续升级相关
        private bool _isContinuityUp;
        /// <summary>
        /// Time.time at the moment the press state last changed. Holding does not update it, so
        /// elapsed time keeps growing for the whole hold.
        /// </summary>
        private float _continuityTime;
        /// <summary>
        /// Shortest delay in seconds between continuous level-up requests, measured from the press
        /// time.
        /// </summary>
        private float _continuityInterval = 0.1f;

        #endregion

        #region 公有变量

        /// <summary>
        /// Resolves every child widget by its hierarchy path and adds helper components where
        /// needed. A missing path throws, except Quality, which is looked up with ?. and may stay
        /// null.
        /// </summary>
        public override void Awake()
        {
            _qualityLabel = base.transform.Find("Quality")?.GetComponent<UISprite>();
            _nameLabel = base.transform.Find("NameLabel").GetComponent<UILabel>();
            _upgradeBtn = base.transform.Find("ShenggeBtn").gameObject;
            _levelLabel = base.transform.Find("LevelLabel").GetComponent<UILabel>();
            _fightLabel = base.transform.Find("PowerLabel").AddComponent<NumberAddLabel>();
            _higLevelGo = base.transform.Find("HighestBtn").gameObject;
            _downLineBtn = base.transform.Find("DownArrayBtn").gameObject;
            _displaceBtn = base.transform.Find("DisplaceBtn").gameObject;
            _disovleBtn = base.transform.Find("ResolveBtn").gameObject;
            _lockButton = base.transform.Find("LockButton").GetComponent<ToggleButton>();

            // Each child of BgGrade/Star is one star slot. Its first child is the lit marker that
            // RefreshPetInfo turns on or off.
            _advanceList = new List<GameObject>();
            var gridStar = base.transform.Find("BgGrade/Star");
            for (int i = 0; i < gridStar.transform.childCount; i++)
            {
                _advanceList.Add(gridStar.GetChild(i).GetChild(0).gameObject);
            }

            _advanceBtn = base.transform.Find("AdvanceBtn").gameObject;

            _levelUpGroup = base.transform.Find("LevelUp");
            _levelUpBtn = _levelUpGroup.Find("UpLevelBtn").gameObject;
            _levelUpMultiBtn = _levelUpGroup.Find("UpLevelMultiBtn").gameObject;
            _need = _levelUpGroup.transform.Find("Need").GetComponent<UIGrid>();
            _needCostList = new List<HotfixItem>();
            // Every existing Need child is wrapped as a hotfix item. The hotfix name is set before
            // InitAwake, so the item binds to the NeedCostItem panel logic.
            for (int i = 0; i < _need.transform.childCount; i++)
            {
                var hfItem = _need.GetChild(i).AddComponent<HotfixItem>();
                hfItem.hotfixName = "NeedCostItem";
                hfItem.InitAwake();
                _needCostList.Add(hfItem);
            }

            _skillGrid = base.transform.Find("Skill");
            // Icons are looked up by name, Icon0 to Icon(n-1), where n is the Skill child count.
            // The names must match that count or Find returns null.
            for (int i = 0; i < _skillGrid.transform.childCount; i++)
            {
                _skillList.Add(_skillGrid.transform.Find("Icon" + i).AddComponent<HeroSkillItemShow>());
            }

            _attrGrid = base.transform.Find("Drow/Attr/AttrGrid").GetComponent<UIGrid>();
            _attributeLabelList = new List<UILabel>();
            _listLabel = new List<UILabel>();
            _attAddList = new List<NumberAddLabel>();
            // Each AttrLabelN row gets a NumberAddLabel for its value, and its child Label holds
            // the attribute name.
            for (int i = 0; i < _attrGrid.transform.childCount; i++)
            {
                UILabel labelAttr = _attrGrid.transform.Find("AttrLabel" + i).GetComponent<UILabel>();
                _attAddList.Add(labelAttr.transform.AddComponent<NumberAddLabel>());
                _listLabel.Add(labelAttr.transform.Find("Label").GetComponent<UILabel>());
                _attributeLabelList.Add(labelAttr);
            }
            _attrOpenButton = base.transform.Find("AttrOpenButton").gameObject;
            // PetSkinManager.IsShow is read only here, so a later change to it does not show or
            // hide the button until the pane is built again.
            _attrOpenButton.SetActive(PetSkinManager.IsShow);
        }

        public override void Start()
        {
        }

        /// <summary>
        /// 初始化组件
        /// </summary>
        /// <param name="info">灵宠信息</param>
        public void Init(PetNewInfo info)
        {
            _levelUpMultiBtn.SetActive(false);
            Tick.RemoveTimeoutInvoke(ContinuityToUp);
            Tick.RemoveTimeoutInvoke(ShowOneClickLevelUpBtn);

            _currentPetInfo = info;

            // No tween on a pet switch, so values snap to the new pet instead of counting from the
            // old pet's numbers.
            RefreshUI(false);
        }

        /// <summary>
        /// Cancels both timeouts so Tick cannot call into this pane after it is destroyed.
        /// </summary>
        public override void OnDestory()
        {
            Tick.RemoveTimeoutInvoke(ContinuityToUp);
            Tick.RemoveTimeoutInvoke(ShowOneClickLevelUpBtn);
        }

        /// <summary>
        /// Mirrors OnEnable handler for handler. Each subscription added there is removed here, so
        /// re-enabling never stacks duplicate handlers. Pending timeouts are cancelled first, which
        /// ends any hold in progress.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveTimeoutInvoke(ContinuityToUp);
            Tick.RemoveTimeoutInvoke(ShowOneClickLevelUpBtn);

            UIEventListener.Get(_disovleBtn).onClick -= OnDisovleClick;
            UIEventListener.Get(_displaceBtn).onClick -= OnDisplaceClick;
            UIEventListener.Get(_levelUpBtn).onClick -= OnLevelUp1Click;
            UIEventListener.Get(_levelUpBtn).onLongPress -= OnLevelUpLongPress;
            UIEventListener.Get(_levelUpMultiBtn).onClick -= OnLevelUpMultiClick;

            UIEventListener.Get(_advanceBtn).onClick -= OnAdvanceClick;
            UIEventListener.Get(_upgradeBtn).onClick -= OnUpgradeClick;
            UIEventListener.Get(_lockButton.gameObject).onClick -= OnLockClick;
            UIEventListener.Get(_downLineBtn.gameObject).onClick -= OnDownClick;
            //「事件」灵宠锁定成功
            HotfixEventUtil.RemoveEventListener("NewPetLockEvent", RefreshHeroLock);
            //「事件」灵宠下阵成功
            HotfixEventUtil.RemoveEventListener("NewPetDownLineEvent", RefreshPetDownLine);
            //// 灵宠升星成功
            HotfixEventUtil.RemoveEventListener("NewPetLevelUpEvent", OnLevelUpEvent);
            //// 灵宠进阶成功
            HotfixEventUtil.RemoveEventListener("NewPetAdvanceEvent", OnAdvanceEvent);

            //灵宠升级成功
            HotfixEventUtil.RemoveEventListener("NewPetUpgrdeEvent", OnUpgradeEvent);
            //灵宠一键升级消息
            PetNewManager.OnOneClickLevelUp -= OnOneClickLevelUp;

            PetNewManager.OnUpDependents -= OnUpDependents;
            PetNewManager.OnSelectSkillDependents -= OnSelectSkillDependents;
            PetNewManager.OnWearDependents -= OnWearDependents;
            UIEventListener.Get(this._attrOpenButton).onClick -= OnAttrOpenClick;
        }

        /// <summary>
        /// Every subscription here must have a matching removal in OnDisable.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_disovleBtn).onClick += OnDisovleClick;
            UIEventListener.Get(_displaceBtn).onClick += OnDisplaceClick;
            UIEventListener.Get(_levelUpBtn).onClick += OnLevelUp1Click;
            UIEventListener.Get(_levelUpBtn).onLongPress += OnLevelUpLongPress;
            UIEventListener.Get(_levelUpMultiBtn).onClick += OnLevelUpMultiClick;

            UIEventListener.Get(_advanceBtn).onClick += OnAdvanceClick;
            UIEventListener.Get(_upgradeBtn).onClick += OnUpgradeClick;
            UIEventListener.Get(_lockButton.gameObject).onClick += OnLockClick;
            UIEventListener.Get(_downLineBtn.gameObject).onClick += OnDownClick;
            //「事件」灵宠锁定成功
            HotfixEventUtil.AddEventListener("NewPetLockEvent", RefreshHeroLock);
            //「事件」灵宠下阵成功
            HotfixEventUtil.AddEventListener("NewPetDownLineEvent", RefreshPetDownLine);
            //// 灵宠升星成功
            HotfixEventUtil.AddEventListener("NewPetLevelUpEvent", OnLevelUpEvent);
            //// 灵宠进阶成功
            HotfixEventUtil.AddEventListener("NewPetAdvanceEvent", OnAdvanceEvent);

            //灵宠升级成功
            HotfixEventUtil.AddEventListener("NewPetUpgrdeEvent", OnUpgradeEvent);

            //灵宠一键升级消息
            PetNewManager.OnOneClickLevelUp += OnOneClickLevelUp;
            PetNewManager.OnUpDependents += OnUpDependents;
            PetNewManager.OnSelectSkillDependents += OnSelectSkillDependents;
            PetNewManager.OnWearDependents += OnWearDependents;
            UIEventListener.Get(this._attrOpenButton).onClick += OnAttrOpenClick;
        }

        /// <summary>
        /// Opens the attribute detail module for the current pet. With no pet selected, the click
        /// does nothing.
        /// </summary>
        private void OnAttrOpenClick(GameObject go)
        {
            if (this._currentPetInfo != null)
                UIManager.ShowModule("PetAttrGroupPanel", this._currentPetInfo);
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// The current pet's definition, or null when there is no pet or no definition.
        /// </summary>
        private NewPetDefinition _def
        {
            get
            {
                if (_currentPetInfo == null || _currentPetInfo.definition == null)
                    return null;
                return _currentPetInfo.definition;
            }
        }
        /// <summary>
        /// 进阶成功后刷新界面
        /// </summary>
        private void OnAdvanceEvent(object obj)
        {
            RefreshUI(false);
        }

        /// <summary>
        /// 升阶成功后刷新界面
        /// </summary>
        private void OnUpgradeEvent(object obj)
        {
            RefreshUI(false);
        }

        /// <summary>
        /// 升级成功后刷新界面，连续升级时继续升级
        /// </summary>
        private void OnLevelUpEvent(object obj)
        {
            if (obj != null)
            {
                _list.Clear();
                RefreshUI(true);
                // Removes any pending chained request first, so at most one is ever queued.
                Tick.RemoveTimeoutInvoke(ContinuityToUp);
                if (_isContinuityUp)
                {
                    // Delay = interval − time since press, kept within 0.001 to interval. With
                    // interval 0.1, a press at 5.00 and a reply at 5.03 give 0.1 − 0.03 = 0.07 s.
                    // A reply at 5.25 gives −0.15, which becomes 0.001 s, and that is the case for
                    // every reply after the first 0.1 s of a hold.
                    var tempTime = Time.time - _continuityTime;
                    tempTime = _continuityInterval - tempTime;
                    if (tempTime <= 0)
                    {
                        tempTime = 0.001f;
                    }
                    else if (tempTime > _continuityInterval)
                    {
                        tempTime = _continuityInterval;
                    }

                    Tick.AddTimeoutInvoke(ContinuityToUp, tempTime);
                }
            }
        }

        /// <summary>
        /// 叠加道具数量
        /// </summary>
        private void AddItemCount(List<AwardInfoDefinition> costAwards)
        {
            if (costAwards != null && costAwards.Count > 0)
            {
                for (int i = 0; i < costAwards.Count; i++)
                {
                    AwardInfoDefinition needAward = costAwards[i];
                    bool isAdd = false;
                    for (int j = 0; j < _list.Count; j++)
                    {
                        AwardInfoDefinition awardDef = _list[j];
                        if (needAward.id == awardDef.id && needAward.type == awardDef.type)
                        {
                            awardDef.count += needAward.count;
                            isAdd = true;
                            break;
                        }
                    }
                    //没找到相同项
                    if (!isAdd)
                    {
                        // A new entry is a fresh object rather than the passed one, so the later
                        // += changes only _list's copy and not the costAwards entry.
                        AwardInfoDefinition needAwardCopy = new AwardInfoDefinition();
                        needAwardCopy.count = needAward.count;
                        needAwardCopy.type = needAward.type;
                        needAwardCopy.id = needAward.id;
                        _list.Add(needAwardCopy);
                    }
                }
            }
        }

        /// <summary>
        /// 眷属上阵/换阵
        /// </summary>
        private void OnWearDependents(uint uid, uint pos)
        {
            if (this._currentPetInfo == null) return;
            RefreshAttr(false);
            RefreshSkill();
        }

        /// <summary>
        /// 升级眷属
        /// </summary>
        private void OnUpDependents(uint arg1, uint arg2)
        {
            if (this._currentPetInfo == null) return;
            RefreshAttr(false);
        }

        /// <summary>
        /// 选择眷属技能
        /// </summary>
        private void OnSelectSkillDependents(uint arg1, uint arg2)
        {
            if (this._currentPetInfo == null) return;
            RefreshSkill();
        }

        /// <summary>
        /// 刷新灵宠出阵按钮UI
        /// </summary>
        /// <param name="o">参数对象</param>
        private void RefreshPetDownLine(object o)
        {
            RefreshDownLineBtnState();
        }

        /// <summary>
        /// Asks the server to flip the lock: it sends 1 when the pet is unlocked and 0 when it is
        /// locked. The button updates on NewPetLockEvent, not here.
        /// </summary>
        private void OnLockClick(GameObject go)
        {
            //锁定按钮
            if (this._currentPetInfo != null)
            {
                PetNewManager.ReqPetLock(_currentPetInfo.uid, this._currentPetInfo.isLock ? 0 : 1);
            }
        }

        /// <summary>
        /// 处理按钮点击下阵事件
        /// </summary>
        /// <param name="go">下阵按钮</param>
        private void OnDownClick(GameObject go)
        {
            if (this._currentPetInfo == null) return;
            if (!this._currentPetInfo.isTeam)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("灵宠已经下阵"), 1f);
                return;
            }
            PetNewManager.ReqPetDownLine(new List<uint> { _currentPetInfo.uid });
        }

        #region 按钮事件

        /// <summary>
        /// isAdvance(true) decides whether the advance module may open. When it returns false, this
        /// method shows nothing itself.
        /// </summary>
        private void OnAdvanceClick(GameObject go)
        {
            if (_currentPetInfo == null)
            {
                UIManager.ShowFloatTips("未选中灵宠", 1f);
                return;
            }

            if (!_currentPetInfo.isAdvance(true))
                return;
            UIManager.ShowModule("PetAdvancedUpPanel", this._currentPetInfo);
        }

        /// <summary>
        /// The upgrade module opens only when isUpgrade is true. Otherwise a tip says the level has
        /// not reached the maximum.
        /// </summary>
        private void OnUpgradeClick(GameObject go)
        {
            if (_currentPetInfo == null)
            {
                UIManager.ShowFloatTips("未选中灵宠", 1f);
                return;
            }

            if (!_currentPetInfo.isUpgrade)
            {
                UIManager.ShowFloatTips("等级未达到最大级", 1f);
                return;
            }

            UIManager.ShowModule("PetUpGradePanel", this._currentPetInfo);
        }

        /// <summary>
        /// 处理一键升级事件
        /// </summary>
        /// <param name="go">一键升级按钮</param>
        private void OnLevelUpMultiClick(GameObject go)
        {
            if (_currentPetInfo != null)
            {
                var oneClickLevelUp = PetUtil.CanOneClickLevelUp(_currentPetInfo);
                if (oneClickLevelUp.canLevelUp)
                {
                    UIManager.ShowModule(HotfixUIModuleName.OneClickLevelUpPanel, _currentPetInfo);
                    return;
                }
                UIManager.ShowFloatTips("不能一键升级!", 1f);
            }
        }

        /// <summary>
        /// 一键升级成功响应
        /// </summary>
        /// <param name="petUid">灵宠唯一id</param>
        private void OnOneClickLevelUp(uint petUid)
        {
            RefreshUI(true);
            _levelUpMultiBtn.SetActive(false);
        }

        /// <summary>
        /// 显示一键升级按钮
        /// </summary>
        private void ShowOneClickLevelUpBtn()
        {
            _levelUpMultiBtn.SetActive(true);
        }

        /// <summary>
        /// 连续升级
        /// </summary>
        private void ContinuityToUp()
        {
            OnLevelUpClick(null);
        }

        /// <summary>
        /// 处理置换按钮事件
        /// </summary>
        /// <param name="go">附着的UIGameObject</param>
        private void OnDisplaceClick(GameObject go)
        {
            if (_currentPetInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未选中灵宠"), 1f);                
                return;
            }

            if (_currentPetInfo.isTeam)
            {
                string desStr = LangDefined.GetText("该灵宠处于上阵状态，是否下阵？");
                // On confirm it sends the down-line request and opens the module at once, without
                // waiting for the down-line reply. The lambda reads _currentPetInfo when the user
                // confirms, not when the alert opens.
                UIManager.ShowAlert("DefaultConfirmAlertPanel", desStr, o =>
                {
                    PetNewManager.ReqPetDownLine(new List<uint> { _currentPetInfo.uid });
                    UIManager.ShowModule("PetDisplacePanel", _currentPetInfo);
                });
                return;
            }

            if (_currentPetInfo.mainPetId != 0)
            {
                string desStr = LangDefined.GetText("该灵宠是眷属，是否置换？");
                UIManager.ShowAlert("DefaultConfirmAlertPanel", desStr, o =>
                {
                    UIManager.ShowModule("PetDisplacePanel", _currentPetInfo);
                });
                return;
            }

            UIManager.ShowModule("PetDisplacePanel", _currentPetInfo);
        }

        /// <summary>
        /// 处理分解事件
        /// </summary>
        /// <param name="go">分解按钮</param>
        private void OnDisovleClick(GameObject go)
        {
            if (_currentPetInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未选中灵宠"), 1f);
                return;
            }
            if (_currentPetInfo.isLock)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("锁定灵宠不能分解"), 1f);
                return;
            }
            if (_currentPetInfo.mainPetId != 0)
            {
                string desStr = LangDefined.GetText("该灵宠是眷属，是否分解？");
                UIManager.ShowAlert("DefaultConfirmAlertPanel", desStr, o =>
                {
                    DisovlePet();
                });
                return;
            }
            DisovlePet();
        }

        /// <summary>
        /// Builds the final dissolve alert. isContainRare returns the message and fills
        /// alertInfo.list by ref. The dissolve request is sent only from the alert's confirm
        /// callback.
        /// </summary>
        private void DisovlePet()
        {
            PetAlertInfo alertInfo = new PetAlertInfo();
            alertInfo.message = _currentPetInfo.isContainRare(ref alertInfo.list, true, null);

            //确认按钮回调
            alertInfo.OnConfirm = (object id) =>
            {
                PetNewManager.ReqDisolvePets(_currentPetInfo.uid);
            };
            //弹出面板
            UIManager.ShowModule("DefaultReturnAlertPanel", alertInfo);
        }

        /// <summary>
        /// A single tap always asks for exactly one level.
        /// </summary>
        private void OnLevelUp1Click(GameObject go)
        {
            _num = 1;
            OnLevelUpClick(go);
        }

        /// <summary>
        /// 处理长按升级按钮事件
        /// </summary>
        /// <param name="go">升级附加类的GameObject</param>
        /// <param name="state">如果为真则为按下，否则为松开</param>
        private void OnLevelUpLongPress(GameObject go, bool state)
        {
            if (state)
            {
                Tick.AddTimeoutInvoke(ShowOneClickLevelUpBtn, 0.6f);
            }
            else
            {
                Tick.RemoveTimeoutInvoke(ShowOneClickLevelUpBtn);
            }
            _isContinuityUp = state;
            _continuityTime = Time.time;
            if (_isContinuityUp)
            {
                OnLevelUpClick(null);
            }
            else
            {
                Tick.RemoveTimeoutInvoke(ContinuityToUp);
            }

        }

        /// <summary>
        /// 处理升级按钮事件
        /// </summary>
        /// <param name="go">升级的UIGameObject</param>
        private void OnLevelUpClick(GameObject go)
        {
            _list.Clear();
            if (isCanLevel())
            {

                PetNewManager.ReqLevelUpPet(_currentPetInfo.uid, _num);
            }
        }

        /// <summary>
        /// 是否能够升级
        /// </summary>
        private bool isCanLevel()
        {
            if (_currentPetInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未选中灵宠"), 1f);
                return false;
            }
            if (!_currentPetInfo.isLevelUp)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("灵宠未达到升级条件"), 1f);
                return false;
            }

            // A missing level definition counts as not levelable, with no tip.
            NewPetLevelDefinition petLevelDef = PetUpgradeDefined.GetInstance().GetPetLevelDefinedByLevelId(_currentPetInfo.level + _num - 1, _currentPetInfo.quality);
            if (petLevelDef != null)
            {
                AddItemCount(petLevelDef.costAwards);

                // Affordability is decided by PetUtil from the merged totals in _list.
                if (PetUtil.isNewPetCanLevelUp(_list, true))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 刷新显示

        /// <summary>
        /// The pet being shown. Null until Init, and most refresh steps assume it is set.
        /// </summary>
        private PetNewInfo _currentPetInfo;// 灵宠信息
        
        /// <summary>
        /// 刷新灵宠界面
        /// </summary>
        /// <param name="isTween">是否带缓动属性</param>
        private void RefreshUI(bool isTween)
        {
            RefreshPetInfo();
            RefreshLevelUp(_currentPetInfo);
            RefreshSkill();
            RefreshAttr(isTween);
            RefreshBtnState();
            RefreshHeroLock();
            RefreshDownLineBtnState();

            // If the level-up button got hidden, for example because the pet now qualifies to
            // advance or upgrade instead, pending chained requests and the button reveal are
            // cancelled. That ends a hold on its own.
            if (_levelUpBtn.activeInHierarchy == false)
            {
                Tick.RemoveTimeoutInvoke(ContinuityToUp);
                Tick.RemoveTimeoutInvoke(ShowOneClickLevelUpBtn);
            }
        }

        #region 按钮显示与刷新
        /// <summary>
        /// Shows exactly one of four controls, chosen in priority order: advance, then upgrade,
        /// then level up, and the highest-level marker when none apply. Each is hidden first, so an
        /// earlier state never stays visible.
        /// </summary>
        private void RefreshBtnState()
        {
            _advanceBtn.SetActive(false);
            _upgradeBtn.SetActive(false);
            _levelUpBtn.SetActive(false);
            _higLevelGo.SetActive(false);
            bool isShow = _currentPetInfo.isAdvance(false);
            if (isShow)
            {
                _advanceBtn.SetActive(isShow);
                return;
            }
            isShow = _currentPetInfo.isUpgrade;
            if (isShow)
            {
                _upgradeBtn.SetActive(isShow);
                return;
            }
            isShow = _currentPetInfo.isLevelUp;
            if (isShow)
            {
                _levelUpBtn.SetActive(isShow);
                return;
            }

            _higLevelGo.SetActive(true);
        }

        /// <summary>
        /// 刷新灵宠背景信息
        /// </summary>
        private void RefreshPetInfo()
        {
            // Quality art comes from the definition directly. The name goes through _def, which
            // returns null when the definition is missing.
            HotNewPetQualityEnum.SetQualitySprite(_qualityLabel, _currentPetInfo.definition.quality, true);
            _nameLabel.text = _def.name;

            if (_currentPetInfo.petAdvanceDef != null)
            {
                // Shows current level over this advance stage's level cap, e.g. 20/40. The label
                // keeps its old text when there is no advance definition.
                _levelLabel.text = string.Format("{0}/{1}", _currentPetInfo.level, _currentPetInfo.petAdvanceDef.advanceLevel);
            }

            for (int i = 0; i < _advanceList.Count; i++)
            {
                // Lights the first `advance` stars: with 5 slots and advance 3, slots 0–2 are on
                // and 3–4 are off.
                _advanceList[i].SetActive(i < _currentPetInfo.advance);
            }
        }

        /// <summary>
        /// 刷新灵宠等级需求
        /// </summary>
        /// <param name="info">灵宠实体信息</param>
        private void RefreshLevelUp(PetNewInfo info)
        {
            NGUITools.SetActiveChildren(_need.gameObject, false);
            _levelUpGroup.gameObject.SetActive(info.isLevelUp);
            if (!info.isLevelUp)
            {
                return;
            }
            NewPetLevelDefinition petLevelDef = PetUpgradeDefined.GetInstance().GetPetLevelDefinedByLevelId(info.level, info.quality);
            if (petLevelDef != null && petLevelDef.costAwards != null && petLevelDef.costAwards.Count > 0)
            {
                int childCount = 0;
                for (int i = 0; i < petLevelDef.costAwards.Count; i++)
                {

                    HotfixItem itemShow = null;
                    // Once the pool runs out, a row is cloned from the NeedCostItem prefab. A
                    // HotfixItem is added if the clone lacks one, and it is set up the same way as
                    // in Awake.
                    if (childCount >= _needCostList.Count)
                    {
                        var go = NGUITools.AddChild(_need.gameObject, NeedCostItem);
                        itemShow = go.GetComponent<HotfixItem>();
                        if (itemShow == null)
                        {
                            itemShow = go.AddComponent<HotfixItem>();
                        }
                        itemShow.hotfixName = "NeedCostItem";
                        itemShow.InitAwake();
                        _needCostList.Add(itemShow);
                    }
                    else
                    {
                        itemShow = _needCostList[i];
                    }
                    itemShow.gameObject.SetActive(true);
                    (itemShow.panel as NeedCostItem).Init(petLevelDef.costAwards[i], true);
                    childCount++;
                }
                // Asks the grid to lay out again on its next update, now that rows were shown.
                _need.repositionNow = true;
            }
        }

        /// <summary>
        /// 刷新灵宠技能
        /// </summary>
        private void RefreshSkill()
        {
            NGUITools.SetActiveChildren(_skillGrid.gameObject, false);
            if (_currentPetInfo.skillListInfo != null && _currentPetInfo.skillListInfo.Count > 0)
            {
                //刷新灵宠技能信息
                int childCount = 0;
                for (int i = 0; i < _currentPetInfo.skillListInfo.Count; i++)
                {
                    PetNewSkillInfo skillInfo = _currentPetInfo.skillListInfo[i];
                    if (skillInfo != null && skillInfo.def != null && skillInfo.def.id != 0)
                    {
                        HeroSkillItemShow petSkillItem = _skillList[childCount];
                        petSkillItem.gameObject.SetActive(true);
                        // Slots are passed 1-based to IsAddSkill. A dependent's skill shown there
                        // gets a green level label, and the pet's own skill gets a white one.
                        uint addSkillId = IsAddSkill(i + 1);
                        if (addSkillId != 0)
                        {
                            // The pet's own lock flag still sets the unlocked state even when a
                            // dependent's skill is shown.
                            petSkillItem.Init(SkillDefined.GetInstance().GetSkillDefinition(addSkillId, 0), !skillInfo.isLock, i, 0, 99999u);
                            Transform labTran = petSkillItem.transform.Find("LevelLabel");
                            if (labTran != null)
                            {
                                var labSkillLevel = labTran.GetComponent<UILabel>();
                                if (labSkillLevel != null)
                                {
                                    labSkillLevel.color = Color.green;
                                }
                            }
                        }
                        else
                        {
                            petSkillItem.Init(skillInfo.def, !skillInfo.isLock, i, 0, 99999u);
                            Transform labTran = petSkillItem.transform.Find("LevelLabel");
                            if (labTran != null)
                            {
                                var labSkillLevel = labTran.GetComponent<UILabel>();
                                if (labSkillLevel != null)
                                {
                                    labSkillLevel.color = Color.white;
                                }
                            }
                        }
                        childCount++;
                    }
                }
            }
        }

        /// <summary>
        /// 是否有技能要替换
        /// </summary>
        /// <param name="skillPos">替换的技能位置</param>
        /// <returns>0：无，替换的技能Id</returns>
        private uint IsAddSkill(int skillPos)
        {
            for (int i = 0; i < this._currentPetInfo.dependents.Count; i++)
            {
                PetNewDependentsInfo petNewDependentsInfo = this._currentPetInfo.dependents[i];
                if (petNewDependentsInfo.uid != 0 && petNewDependentsInfo.isSkillUp && petNewDependentsInfo.skillPos == skillPos)
                {
                    return petNewDependentsInfo.skillId;
                }
            }
            return 0;
        }

        /// <summary>
        /// 刷新属性信息
        /// </summary>
        private void RefreshAttr(bool isTween)
        {
            if (_currentPetInfo == null)
            {
                return;
            }

            //自己的属性加成
            DoubleTable attrs = NewPetCalculateUtil.GetPetAttr(_currentPetInfo, false, true);

            //眷属的属性加成
            DoubleTable incAttrs = new DoubleTable();
            // Adds up the bonus of every dependent into one table. Two dependents giving +100 and
            // +50 attack store +150.
            for (int i = 0; i < _currentPetInfo.dependents.Count; i++)
            {
                var subInfo = NewPetCalculateUtil.GetDependentsAttr(_currentPetInfo.dependents[i]);

                foreach (var item in subInfo.source)
                {
                    //叠加灵宠所有眷属的属性加成
                    incAttrs.AddValue(item.Key, item.Value);
                }
            }
            int count = 0;
            foreach (var item in attrs.source)
            {
                if (count >= _attAddList.Count)
                    break;
                string attrKey = item.Key;
                double vValue = item.Value;
                AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(attrKey);
                if (def != null)
                {
                    _attAddList[count].gameObject.SetActive(true);
                    _listLabel[count].text = def.typeName;
                    var addValue = incAttrs.GetValue(attrKey);
                    // The bonus for this key is zeroed once used, so the second loop below lists
                    // only bonus keys the pet has no value for.
                    incAttrs.SetValue(attrKey, 0);
                    if (addValue > 0)
                    {
                        // With own attack 1200 and a +300 bonus, the row reads "1200(+300)" after
                        // GetShowValue formatting. Flat values tween from their floored value,
                        // while percentage values never tween and set the value directly.
                        string addAttStr = string.Format("(+{0})", AttributeDefined.GetInstance().GetShowValue(def, addValue));
                        if (!def.isPercentage)
                        {
                            _attAddList[count].SetLabel(AttributeDefined.GetInstance().GetShowValue(def, vValue) + addAttStr,
                                                      Math.Floor(vValue), isTween, "{0}" + addAttStr);
                        }
                        else
                        {
                            _attAddList[count].SetLabel(AttributeDefined.GetInstance().GetShowValue(def, vValue) + addAttStr,
                                                       vValue, false, "{0}");
                        }
                    }
                    else
                    {
                        if (!def.isPercentage)
                        {
                            _attAddList[count].SetLabel(AttributeDefined.GetInstance().GetShowValue(def, vValue),
                                                      Math.Floor(vValue), isTween, "{0}");
                        }
                        else
                        {
                            _attAddList[count].SetLabel(AttributeDefined.GetInstance().GetShowValue(def, vValue),
                                                       vValue, false, "{0}");
                        }
                    }
                    count++;
                }
            }
            // Bonus-only attributes appear as "0(+x)", e.g. "0(+5)", with no tween. Keys zeroed
            // above fail the > 0 test and are skipped.
            foreach (var item in incAttrs.source)
            {
                if (count >= _attAddList.Count)
                    break;
                string attrKey = item.Key;
                double vValue = item.Value;
                if (vValue > 0)
                {
                    AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(attrKey);
                    if (def != null)
                    {
                        _listLabel[count].text = def.typeName;
                        _attAddList[count].gameObject.SetActive(true);
                        string addAttStr = string.Format("0(+{0})", AttributeDefined.GetInstance().GetShowValue(def, vValue));
                        _attAddList[count].SetLabel(addAttStr, 0, false, "{0}");
                        count++;
                    }
                }
            }

            for (int i = count; i < _attAddList.Count; i++)
            {
                _attAddList[i].gameObject.SetActive(false);
            }

            //战斗力
            DoubleTable pureAttray = new DoubleTable();
            // Fight power is computed on its own fresh table filled by NewPetCalculateUtil,
            // separate from the attribute rows above.
            NewPetCalculateUtil.AddPetAttr(_currentPetInfo, pureAttray, true, true);

            // Reads the private static _incTotalMap of UnitAttributeUtil through reflection and
            // empties it before calling its private CalculateIncTotalAttribute on this table. That
            // call then starts from an empty map.
            Dictionary<AttributeDefinition, double> dictionary = ClassPrivateTool.GetStaticNoPublicField(typeof(UnitAttributeUtil), "_incTotalMap") as Dictionary<AttributeDefinition, double>;
            if (dictionary != null)
            {
                dictionary.Clear();
            }
            ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "CalculateIncTotalAttribute", pureAttray);

            // The fight-power value is cast to int, dropping any fraction, and may count up when
            // tweening.
            int atk = (int)UnitCalculateUtil.GetFightPower(pureAttray, 1u, 1f, 1f);
            _fightLabel.SetLabel(atk.ToString(), atk, isTween, "{0}");
        }



        /// <summary>
        /// 刷新下阵按钮状态
        /// </summary>
        private void RefreshDownLineBtnState()
        {
            if (_currentPetInfo == null)
            {
                return;
            }
            _downLineBtn.SetActive(_currentPetInfo.isTeam);
        }


        /// <summary>
        /// 刷新灵宠锁定状态
        /// </summary>
        /// <param name="o">参数对象</param>
        private void RefreshHeroLock(object o = null)
        {
            if (_currentPetInfo != null)
            {
                _lockButton.gameObject.SetActive(true);
                _lockButton.selected = _currentPetInfo.isLock;
            }
            else
                _lockButton.gameObject.SetActive(false);
        }


        #endregion

        #endregion

        #endregion
    }
}

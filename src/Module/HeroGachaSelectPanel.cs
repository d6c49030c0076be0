/*
 * Lets the player pick the guarantee hero for an activity and shows what changing that pick costs.
 * Init receives the activity definition, builds one scroll entry per hero in its heroList,
 * preselects the current guarantee hero, and shows the cost resource bar and the remaining free or
 * paid change count. Each scroll selection updates _selectId, and RefreshUI redraws the model,
 * description, star scores and max-rank skills. The select button asks for confirmation and sends
 * a join request, and the panel closes when the matching join event arrives. _activityDef,
 * _activityInfo and _guarantInfo are set by Init and read by the handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.UI;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroGachaSelectPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Template prefab for the scroll entries, fetched from the PrefabMount by name.
        /// </summary>
        private GameObject HeroGachaSelectItem;
        private HotfixCurrencyLoopScrollView _sv;
        private List<ItemSelector> _rankList = new List<ItemSelector>();
        private List<HeroGachaSelectSkill> _skillList = new List<HeroGachaSelectSkill>();
        private PrefabMount _mount;

        private UIModelView _model;

        private UIScrollView _desScrollView;
        private UILabel _desLabel;

        private UIGrid _grid;
        private UIWidget _selectButton;
        private UILabel _selectLabel;
        private UILabel _timesLabel;
        private Transform _cost;
        private Dalnoro.UI.ItemIconLoad _costIcon;
        private UILabel _costLabel;

        private GameObject _res;

        private ActivityGuaranteeDefintion _activityDef;
        private ActivityInfo _activityInfo;

        private uint _selectId = 0;
        private ActivityGuarantInfo _guarantInfo;

        public override void Awake()
        {
            maskClickClose = false;
            _mount = transform.GetComponent<PrefabMount>();
            HeroGachaSelectItem = _mount.GetGameObject("HeroGachaSelectItem");
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

            _sv.isImmediately = true;
            _sv.immediatelyNum = 10;
            _sv.ConfigScrollView(HeroGachaSelectItem, ArrangeDirection.Horizontal, 100, 100, 0, 1, true);

            _desScrollView = transform.Find("DesScrollView").GetComponent<UIScrollView>();
            _desLabel = _desScrollView.transform.Find("DesLabel").GetComponent<UILabel>();

            // Each Skill child becomes a HeroGachaSelectSkill; RefreshUI fills them in order and
            // hides the unused ones.
            var skillParent = transform.Find("Skill");
            for (int i = 0; i < skillParent.childCount; i++)
            {
                var item = skillParent.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(HeroGachaSelectSkill).Name);
                var skill = item.panel as HeroGachaSelectSkill;
                _skillList.Add(skill);
            }

            var attrGrid = transform.Find("AttrGrid");
            for (int i = 0; i < attrGrid.childCount; i++)
            {
                // Each AttrGrid child contributes its Rank selector, and RefreshUI writes one star
                // score per selector in child order.
                var c = attrGrid.GetChild(i).Find("Rank").AddComponent<ItemSelector>();
                c.Init("Rank", 1);
                _rankList.Add(c);
            }

            _model = transform.Find("Model").AddComponent<UIModelView>();

            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _selectButton = _grid.transform.Find("SelectButton").GetComponent<UIWidget>();
            _selectLabel = _selectButton.transform.Find("SelectLabel").GetComponent<UILabel>();
            _timesLabel = _grid.transform.Find("TimesLabel").GetComponent<UILabel>();
            _cost = _grid.transform.Find("Cost");
            _costIcon = _cost.Find("Icon").AddComponent<Dalnoro.UI.ItemIconLoad>();
            _costLabel = _cost.Find("CostLabel").GetComponent<UILabel>();

            _res = transform.Find("Res").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // _selectId is reset, so the first selection event after Init with any nonzero hero id
            // counts as a change and triggers RefreshUI.
            _selectId = 0;
            _activityDef = obj as ActivityGuaranteeDefintion;
            if (_activityDef != null && _activityDef.heroList != null)
            {
                _activityInfo = ActivityManager.GetActivityInfo(_activityDef.id);
                // Without activity info Init stops here, and because _activityInfo is left null,
                // OnSelectClick ignores clicks.
                if (_activityInfo == null)
                {
                    return;
                }
                _guarantInfo = HotfixActivityManager.activityGuaranteeHandler.GetGuarantInfo(_activityDef.id);
                var loopList = new List<HotfixCurrencyLoopBaseInfo>();
                var selectIndex = 0;
                // HeroGachaSelectItem.Init reads the "id" key back. The scroll starts at the hero
                // that matches the current guarantee hero, or at index 0 when none matches; with
                // three heroes where the second is the guarantee hero, selectIndex is 1.
                for (int i = 0; i < _activityDef.heroList.Length; i++)
                {
                    var item = new HotfixCurrencyLoopBaseInfo();
                    item.hotfixExtendedDict = new Dictionary<string, object>();
                    item.hotfixExtendedDict["id"] = _activityDef.heroList[i];
                    loopList.Add(item);
                    if (_guarantInfo.heroId == _activityDef.heroList[i])
                    {
                        selectIndex = i;
                    }
                }
                _sv.Init(loopList, selectIndex);
                // A nonzero costId means changes are paid for in that item, so a resource bar for
                // it is shown under _res.
                if (_activityDef.costId != 0)
                {
                    _res.SetActive(true);
                    AddBar(_activityDef.costId);
                }
                else
                {
                    _res.SetActive(false);
                }
                // A heroId of 0 means no guarantee hero has been chosen yet, so neither a count
                // nor a cost is shown.
                if (_guarantInfo.heroId == 0)
                {
                    _timesLabel.text = string.Empty;
                    _cost.gameObject.SetActive(false);
                }
                else
                {
                    // While free changes remain, the label shows freeChangeLimit minus changTimes,
                    // so a limit of 3 with 1 change used shows 2. Once those are spent, the cost
                    // item and amount appear and the label shows costChangeLimit minus
                    // costChangeTimes.
                    if(_guarantInfo.changTimes < _activityDef.freeChangeLimit)
                    {
                        _cost.gameObject.SetActive(false);
                        _timesLabel.text = string.Format(LangDefined.GetText("剩余免费次数:{0}"), _activityDef.freeChangeLimit - _guarantInfo.changTimes);
                    }
                    else
                    {
                        _cost.gameObject.SetActive(true);
                        _costIcon.Init(_activityDef.costId);
                        _costLabel.text = _activityDef.costNum.ToString();
                        _timesLabel.text = string.Format(LangDefined.GetText("剩余付费次数:{0}"), _activityDef.costChangeLimit - _guarantInfo.costChangeTimes);
                    }
                }
                // Repositioning after toggling Cost lets the grid close the gap it leaves.
                _grid.Reposition();
            }
        }

        private void AddBar(uint id)
        {
            // The toolbar widget is registered under a name built from this panel's module name,
            // is parented to _res, and holds the bar entries built for the cost item.
            var infoList = Dalnoro.App.Utils.ComponentUtil.CreateResourceBar(id);
            ResourcesToolBarInfo barInfo = new ResourcesToolBarInfo();
            barInfo.parent = _res;
            barInfo.infoList = infoList;
            UIManager.ShowWidget("ResourcesToolBar", HotfixUIModuleName.HeroGachaSelectPanel + "ResourcesToolBar", barInfo, "tr");
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {

        }

        /// <summary>
        /// Mirrors OnEnable, so handlers do not stack across enable cycles.
        /// </summary>
        public override void OnDisable()
        {
            _sv.OnItemSelectEvent -= OnItemSelectEvent;
            UIEventListener.Get(_selectButton.gameObject).onClick -= OnSelectClick;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
        }

        public override void OnEnable()
        {
            _sv.OnItemSelectEvent += OnItemSelectEvent;
            UIEventListener.Get(_selectButton.gameObject).onClick += OnSelectClick;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
        }

        /// <summary>
        /// Closes the panel when a join result arrives for this activity and sub-activity, or for
        /// any activity when no definition is loaded.
        /// </summary>
        private void OnJoinActivityEvent(uint id, uint subId, string arg3, int? arg4)
        {
            if (_activityDef == null)
            {
                UIManager.HideModule(HotfixUIModuleName.HeroGachaSelectPanel, true);
                return;
            }
            if (_activityDef.id == id && _activityDef.subId == subId)
            {
                UIManager.HideModule(HotfixUIModuleName.HeroGachaSelectPanel, true);
            }
        }

        private void OnSelectClick(GameObject go)
        {
            if (_activityDef == null || _activityInfo == null)
            {
                return;
            }
            // Nothing happens unless a hero is selected and differs from the current guarantee
            // hero; RefreshUI grays the button for the current guarantee hero.
            if (_selectId != 0 && _selectId != _guarantInfo.heroId)
            {
                // The change limit is checked before any prompt, so a player with no changes left
                // only sees the floating tip.
                if (!HotfixActivityManager.activityGuaranteeHandler.IsCanChange(_activityInfo))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("修改次数已达上限"));
                    return;
                }
                var tips = string.Empty;
                // The free wording is used while free changes remain or on the first pick (heroId
                // 0); otherwise the prompt adds the cost amount and item name, matching the cost
                // that Init shows.
                if (_guarantInfo.changTimes < _activityDef.freeChangeLimit || _guarantInfo.heroId == 0)
                {
                    tips = string.Format(LangDefined.GetText("是否选择英雄{0}作为本次活动的保底英雄？"), UnitDefined.GetInstance().GetUnitName(_selectId));
                }
                else
                {
                    tips = string.Format(LangDefined.GetText("是否选择英雄{0}作为本次活动的保底英雄？(消耗{1}{2})"), UnitDefined.GetInstance().GetUnitName(_selectId), _activityDef.costNum, ItemDefined.GetInstance().GetItemName(_activityDef.costId));
                }
                UIManager.ShowAlert(DefaultTipsType.DefaultConfirmAlertPanel, tips, (obj) =>
                {
                    // The callback reads the _selectId field when the player confirms, not the
                    // value it held when the alert opened, and sends it as an int.
                    ActivityManager.ReqJoinActivity(_activityDef.id, _activityDef.subId, (int)_selectId);
                });
            }
        }

        private void OnItemSelectEvent(GameObject go, bool open)
        {
            if (_activityDef == null)
            {
                return;
            }
            // The item's panel is cast to HeroGachaSelectItem; any other panel type gives null and
            // the event is ignored.
            var item = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as HeroGachaSelectItem;
            if (item != null)
            {
                // Reselecting the same hero is ignored, so RefreshUI runs only on a real change.
                if (item.heroId != _selectId)
                {
                    _selectId = item.heroId;
                    RefreshUI();
                }
            }
        }

        private void RefreshUI()
        {
            // skillIndex counts the filled skill slots; it stays 0 when no hero is selected, so
            // the final loop hides every skill slot.
            var skillIndex = 0;
            if (_selectId != 0)
            {
                // For the current guarantee hero the button shows the already-chosen text and is
                // grayed; any other hero gets the confirm text and an active button.
                if (_selectId == _guarantInfo.heroId)
                {
                    _selectLabel.text = LangDefined.GetText("已选择");
                    _selectButton.SetGray(true);
                }
                else
                {
                    _selectLabel.text = LangDefined.GetText("确认");
                    _selectButton.SetGray(false);
                }
                var def = UnitDefined.GetInstance().GetUnitDefinition(_selectId);
                if (def != null)
                {
                    _model.InitNew(def.id, def.rank, 70);
                    _desLabel.text = def.gachaIntroduction;
                    _desScrollView.ResetPosition();
                    var rankIndex = 0;
                    // Star scores fill the rank selectors in order, and scores beyond the selector
                    // count are dropped; selectors without a score get SelectItem(-1).
                    if (def.gachaStarScore != null)
                    {
                        for (int i = 0; i < def.gachaStarScore.Length; i++)
                        {
                            if (rankIndex < _rankList.Count)
                            {
                                _rankList[rankIndex].SelectItem(1, def.gachaStarScore[i]);
                                rankIndex++;
                            }
                        }
                    }
                    for (int i = rankIndex; i < _rankList.Count; i++)
                    {
                        _rankList[i].SelectItem(-1);
                    }

                    // Skills are taken from the hero's maximum-rank definition, so the preview
                    // lists the skills of the highest rank.
                    var maxRank = HeroUpgradeDefined.GetInstance().GetMaxRank(_selectId);
                    var heroDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(_selectId, maxRank);
                    if (heroDef != null)
                    {
                        for (int i = 0; i < heroDef.skillList.Count; i++)
                        {
                            // Entries with skillId 0 do not take a slot. For skill ids [10, 0, 12]
                            // with three slots, slot 0 gets 10 with index 0, slot 1 gets 12 with
                            // index 2, and slot 2 is hidden. Init receives the list position i,
                            // not the slot number.
                            if (_skillList.Count > skillIndex)
                            {
                                var skill = _skillList[skillIndex];
                                skill.gameObject.SetActive(true);
                                var skillDef = heroDef.skillList[i];
                                if (skillDef.skillId != 0)
                                {
                                    skill.Init(skillDef.skillId, i, _selectId);
                                    skillIndex++;
                                }
                            }
                        }
                    }
                }
            }
            for (int i = skillIndex; i < _skillList.Count; i++)
            {
                _skillList[i].gameObject.SetActive(false);
            }
        }

        public override void Start()
        {
        }
    }
}

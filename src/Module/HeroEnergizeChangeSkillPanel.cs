/*
 * Lets the player choose which energize skill a hero uses at each energize rank. The list shows
 * one HeroEnergizeChangeItem per rank from HeroStar.EnergizeStar upward. A slot click arrives
 * through the static skill-item callback and is stored as the selected rank and skill; it then
 * fills the detail area and highlights that slot. The change button sends a change request for
 * active heroes or, for heroes marked FairArena in passHotData, sets the skill through
 * FairArenaManager. Skill-change and group-switch events rebuild the list and the detail area.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.FairArena;

namespace Dalnoro.Module
{
    public class HeroEnergizeChangeSkillPanel : IGameHotFixPanelInterface
    {
        private HotfixList _sv;
        private PrefabMount _prefabMount;
        private UITexture _skillIcon;
        private UILabel _nameLabel;
        private UILabel _introLabel;
        private GameObject _changeBtn;
        private UILabel _changeLabel;
        private GameObject _closeBtn;
        private GameObject _helpBtn;

        private HeroInfo _heroInfo;
        private SkillDefinition _selectSkill;
        /// <summary>
        /// The rank of the current selection, a byte to match the click callback's rank argument.
        /// </summary>
        private byte _selectRank;
        private List<HeroEnergizeChangeInfo> _infoList;
        /// <summary>
        /// The highlighted slot. It is cleared on every new selection and in OnDisable, so only one
        /// slot shows the select effect.
        /// </summary>
        private HeroEnergizeChangeSkillItem _selectSkillItem;
        private SwitchEnergizeGroup _switchEnergizeGroup;

        public override void Awake()
        {
            _prefabMount = this.transform.GetComponent<PrefabMount>();
            _sv = transform.AddComponent<HotfixList>();
            // Each list row is created from the prefab the PrefabMount holds under
            // HeroEnergizeChangeItem.
            _sv.itemObject = _prefabMount.GetGameObject("HeroEnergizeChangeItem");
            _sv.GetComponent<UIPanel>().addOrder = 1;

            GameObject skillInfo = transform.Find("SkillInfo").gameObject;
            _skillIcon = skillInfo.transform.Find("SkillIcon").GetComponent<UITexture>();
            _nameLabel = skillInfo.transform.Find("NameLabel").GetComponent<UILabel>();
            _introLabel = skillInfo.transform.Find("IntroLabel").GetComponent<UILabel>();
            _changeBtn = transform.Find("ChangeBtn").gameObject;
            _changeLabel = _changeBtn.transform.Find("Label").GetComponent<UILabel>();
            _closeBtn = transform.Find("Title/CloseButton").gameObject;
            _helpBtn = transform.Find("Title/HelpBtn").gameObject;
            _switchEnergizeGroup = HotfixUIUtil.AddHotfixItemComponent<SwitchEnergizeGroup>(transform.Find("SwitchGroup"));
        }

        /// <summary>
        /// obj must be the HeroInfo. The switch group is set up first, then the list, and then the
        /// default skill is selected.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _heroInfo = obj as HeroInfo;
            _switchEnergizeGroup.Init(_heroInfo);
            InitItemList();
            // Selects slot 0 of rank HeroStar.EnergizeStar as the default.
            OnSkillClick(HeroStar.EnergizeStar, 0);
        }

        /// <summary>
        /// Builds new row objects on every call, so after a rebuild the rows reflect the hero's
        /// current rank and equipped skills.
        /// </summary>
        private void InitItemList()
        {
            _infoList = new List<HeroEnergizeChangeInfo>();
            List<HeroRankUpDefinition> rankUpDefs = HeroUpgradeDefined.GetInstance().GetRankUpDefiendList(_heroInfo.unitId);
            foreach (HeroRankUpDefinition rankDef in rankUpDefs)
            {
                // Ranks below HeroStar.EnergizeStar get no row.
                if (rankDef.rank >= HeroStar.EnergizeStar)
                {
                    _infoList.Add(HeroEnergizeChangeInfo.create(_heroInfo, rankDef));
                }
            }
            _sv.InitListWithCache(_infoList);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_changeBtn).onClick -= OnChangeBtnClick;
            UIEventListener.Get(_closeBtn).onClick -= OnCloseBtnClick;
            UIEventListener.Get(_helpBtn).onClick -= OnHelpBtnClick;
            HeroEnergizeChangeSkillItem.OnHeroEnergizeChangeSkillItemClick -= OnSkillClick;
            HeroManager.OnHeroEnergizeSkillChange -= OnSkillChange;
            HotfixHeroManager.OnSwitchHeroEnergizeGroup -= OnSwitchHeroEnergizeGroup;
            FairArenaManager.OnHeroEnergizeSkillChange -= OnSkillChange;
            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
            // Dropping the highlight here keeps a reopened panel from holding a slot from an
            // earlier list.
            if (_selectSkillItem != null)
            {
                _selectSkillItem.SetSelected(false);
                _selectSkillItem = null;
            }
        }

        /// <summary>
        /// Shows a success tip, then rebuilds the list and detail area for the newly active
        /// energize group.
        /// </summary>
        private void OnSwitchHeroEnergizeGroup(int index, uint heroUid)
        {
            UIManager.ShowFloatTips("切换成功", 1);
            InitItemList();
            RefreshSkillInfo();
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_changeBtn).onClick += OnChangeBtnClick;
            UIEventListener.Get(_closeBtn).onClick += OnCloseBtnClick;
            UIEventListener.Get(_helpBtn).onClick += OnHelpBtnClick;
            HeroEnergizeChangeSkillItem.OnHeroEnergizeChangeSkillItemClick += OnSkillClick;
            HotfixHeroManager.OnSwitchHeroEnergizeGroup += OnSwitchHeroEnergizeGroup;
            HeroManager.OnHeroEnergizeSkillChange += OnSkillChange;
            FairArenaManager.OnHeroEnergizeSkillChange += OnSkillChange;
        }

        /// <summary>
        /// A null skill list, or an index past its end, selects nothing, which RefreshSkillInfo
        /// shows as an empty detail area.
        /// </summary>
        private void OnSkillClick(byte rank, int index)
        {
            _selectRank = rank;
            uint[] skills = HeroUpgradeDefined.GetInstance().GetRankUpDef(_heroInfo.unitId, rank).energizeSkills;
            if (skills != null && skills.Length > index)
            {
                _selectSkill = SkillDefined.GetInstance().GetSkillDefinition(skills[index]);
            }
            else
            {
                _selectSkill = null;
            }
            RefreshSkillInfo();
            if (_selectSkillItem != null)
            {
                _selectSkillItem.SetSelected(false);
                _selectSkillItem = null;

            }
            // Finds the row for the selected rank; if several rows had the same rank, the last one
            // would win.
            HeroEnergizeChangeInfo info = null;
            foreach (HeroEnergizeChangeInfo item in _infoList)
            {
                if (item.rankDef.rank == _selectRank)
                {
                    info = item;
                }
            }
            if (info != null)
            {
                // GetItem can yield no row, in which case no slot is highlighted.
                HotfixListItem listItem = _sv.GetItem(info);
                if (listItem != null)
                {
                    HeroEnergizeChangeSkillItem skillItem = ((listItem._item) as HeroEnergizeChangeItem).GetSkillItem(index);
                    if (skillItem != null)
                    {
                        _selectSkillItem = skillItem;
                        _selectSkillItem.SetSelected(true);
                    }
                }
            }
        }

        /// <summary>
        /// Button states: nothing selected gives the activate text, not grayed; rank not reached
        /// gives the activate text, grayed; skill already equipped at that rank gives the activated
        /// text, grayed; otherwise the activate text, not grayed.
        /// </summary>
        private void RefreshSkillInfo()
        {
            if (_selectSkill == null)
            {
                _skillIcon.mainTexture = null;
                _nameLabel.text = string.Empty;
                _introLabel.text = string.Empty;
                _changeBtn.GetComponent<UISprite>().SetGray(false);
                _changeLabel.text = LangDefined.GetText("激活");
            }
            else
            {
                // Cancels any earlier icon request so a slower load for a previous selection
                // cannot replace this icon.
                AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
                AssetManager.iconLoader.Load("Icon/Skill", _selectSkill.iconId, OnLoadIconComplete);
                _nameLabel.text = _selectSkill.name;
                _introLabel.text = _selectSkill.des;
                if (_heroInfo.rank < _selectRank)
                {
                    _changeBtn.GetComponent<UISprite>().SetGray(true);
                    _changeLabel.text = LangDefined.GetText("激活");
                }
                else
                {
                    if (_heroInfo.GetEnergizeSkill(_selectRank) == _selectSkill.id)
                    {
                        _changeBtn.GetComponent<UISprite>().SetGray(true);
                        _changeLabel.text = LangDefined.GetText("已激活");
                    }
                    else
                    {
                        _changeBtn.GetComponent<UISprite>().SetGray(false);
                        _changeLabel.text = LangDefined.GetText("激活");
                    }
                }
            }
        }

        private void OnLoadIconComplete(Texture2D obj)
        {
            _skillIcon.mainTexture = obj;
        }

        /// <summary>
        /// Repeats the checks RefreshSkillInfo uses for the button state, showing a tip for the
        /// locked and already-equipped cases.
        /// </summary>
        private void OnChangeBtnClick(GameObject go)
        {
            if (_selectSkill == null)
            {
                return;
            }
            if (_heroInfo.rank < _selectRank)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("技能未解锁!"), 1);
                return;
            }
            if (_heroInfo.GetEnergizeSkill(_selectRank) == _selectSkill.id)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("技能已装载"), 1);
                return;
            }

            // Active heroes send a request with uid, rank, skill id and the switch group's current
            // index. Inactive heroes change only when passHotData has FairArena set to "1";
            // otherwise nothing happens.
            if (_heroInfo.isActive)
            {
                HotfixHeroManager.ReqChangeEnergizeSkill(_heroInfo.uid, _selectRank, _selectSkill.id,_switchEnergizeGroup.curIndex);
            }
            else
            {
                string isFairArena;
                if (_heroInfo.passHotData.TryGetValue("FairArena", out isFairArena) && isFairArena == "1")
                {
                    FairArenaManager.SetHeroSkill(_heroInfo, _selectRank, _selectSkill.id);
                }
            }
        }

        /// <summary>
        /// Skill-change events from both HeroManager and FairArenaManager end here.
        /// </summary>
        private void OnSkillChange()
        {
            UIManager.ShowFloatTips("切换成功", 1);
            InitItemList();
            RefreshSkillInfo();
        }

        private void OnCloseBtnClick(GameObject go)
        {
            UIManager.HideModule(UIModuleName.HeroEnergizeChangeSkillPanel);
        }

        private void OnHelpBtnClick(GameObject go)
        {
            // Opens DesPanel with the text definition keyed HeroEnergizeHelp.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("HeroEnergizeHelp"));
        }

        public override void Start()
        {
        }
    }
}

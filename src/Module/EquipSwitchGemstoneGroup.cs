/*
 * Builds and refreshes the gem-socket panel for one equipment part of a hero. Init stores the
 * hero, part and equipment and calls RefreshUI. RefreshUI reads that part's gem list from the
 * hero's "Gem" entry and fills one reusable EquipSwitchGemstoneItem per hole up to gemMaxHole,
 * giving each its gem and whether it is open. It then sets the description label from the
 * equipment, hero level and gem discount. While enabled, the panel listens for gem wear, remove,
 * upgrade and arena gem-change events and rebuilds on each one.
 */
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.App.FairArena;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Prefs;
using Dalnoro.App.Award;

namespace Dalnoro.Module
{
    public class EquipSwitchGemstoneGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Prefab cloned under the grid once per hole; the same name is used as the hotfix class
        /// name when binding a new row.
        /// </summary>
        public GameObject EquipSwitchGemstoneItem;
        private UILabel _desLabel;
        private UIScrollView _sv;
        private UIGrid _grid;
        /// <summary>
        /// Rows created so far, indexed by hole number; they are kept and reused on every refresh,
        /// so this list never grows past gemMaxHole.
        /// </summary>
        private List<EquipSwitchGemstoneItem> _itemList = new List<EquipSwitchGemstoneItem>();
        private HeroInfo _heroInfo;
        private byte _part;
        private EquipInfo _equipInfo;
        private GameObject _helpButton;
        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _sv = transform.Find("SVGroup").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            _helpButton = transform.Find("HelpButton").gameObject;
        }
        /// <summary>
        /// For the player's own hero, Award runs before flag 103 is set, because Award does nothing
        /// once that flag is true; the one-time award can fire only on the first open.
        /// </summary>
        public void Init(HeroInfo info, byte part, EquipInfo equipInfo)
        {
            if (!HotHeroMainPanel.IsOtherHero(info))
            {
                Award();
                PrefsManager.SetFuncClick(103, true);
            }
            _heroInfo = info;
            _part = part;
            _equipInfo = equipInfo;
            RefreshUI();

        }
        /// <summary>
        /// Reads "awardId" from guide group 543's data and exchanges it once, only when the id is
        /// nonzero and AwardManager reports no earlier times for it.
        /// </summary>
        private static void Award()
        {
            if (!PrefsManager.GetFuncClick(103))
            {
                var guideGroupDefinition = NewGuideGroupsDefined.GetInstance().GetDefinition(543);
				string awardIdText;
				if ( guideGroupDefinition != null && guideGroupDefinition.passHotData.TryGetValue("awardId", out awardIdText))
                {
                    var gainInfoId = guideGroupDefinition.passHotData["awardId"].ToUInt32();
                    if (gainInfoId != 0 && AwardManager.GetTimes(gainInfoId) <= 0)
                    {
                        AwardManager.Exchange(gainInfoId, 1, false);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds every hole row and the description label from _heroInfo, _part and _equipInfo,
        /// so Init must have set them first.
        /// </summary>
        private void RefreshUI()
        {
            bool isOtherHero = HotHeroMainPanel.IsOtherHero(_heroInfo);
            List<EquipGemstoneInfo> gemstoneList = null;
            object equipGemstonesObj;
            if (_heroInfo.emptyHotObject != null && _heroInfo.emptyHotObject.TryGetValue("Gem", out equipGemstonesObj))
            {
                // Picks the entry for this part from the hero's per-part gem lists; if none
                // matches, gemstoneList stays null and every hole is treated as empty.
                EquipGemstonePartInfo equipGemstonesList = (equipGemstonesObj as List<EquipGemstonePartInfo>).Find(p => p.part == _part);
                if (equipGemstonesList != null)
                {
                    gemstoneList = equipGemstonesList.list;
                }
            }
            // Highest empty hole index that may be open: the next hole unlocks only once the last
            // gem is maxed. With 3 gems and the last not max, the value is 2, so empty holes 3 and
            // up are locked; if the last is max, it is 3 and hole 3 opens. With no gems it is 0,
            // so only hole 0 is open.
            int openMaxNum = 0;
            if (gemstoneList != null && gemstoneList.Count > 0)
            {
                if (gemstoneList[gemstoneList.Count - 1].isMax)
                {
                    openMaxNum = gemstoneList.Count;
                }
                else
                {
                    openMaxNum = gemstoneList.Count - 1;
                }
            }
            for (int i = 0; i < HotProjectDefined.gemMaxHole; i++)
            {
                EquipSwitchGemstoneItem item = null;
                if (i < _itemList.Count)
                {
                    item = (_itemList[i]);
                }
                else
                {
                    // A new row is added only when the list has no row yet for this hole; the
                    // hotfix panel is bound by class name if the HotfixItem has none yet.
                    var refreshItem = _grid.gameObject.AddChild(EquipSwitchGemstoneItem).GetComponent<HotfixItem>();
                    if (refreshItem.panel == null)
                    {
                        refreshItem.InitWithHotfixName(typeof(EquipSwitchGemstoneItem).Name);
                    }
                    item = refreshItem.panel as EquipSwitchGemstoneItem;
                    item.transform.name = "EquipSwitchGemstoneItem" + i;
                    _itemList.Add(item);
                }
                // Re-shown on every pass because the other-hero branch hides it and rows are
                // reused between refreshes.
                item.transform.Find("No/Lock/Label").gameObject.SetActive(true);
                // In arena mode, gems are matched by their stored index rather than by list
                // position, and every hole is passed as open.
                if (_heroInfo.passHotData.ContainsKey("FairArena"))
                {
                    if (gemstoneList != null)
                    {
                        var info = gemstoneList.Find(p => ((FairEquipGemestoneInfo)p).index == i);
                        item.Init(_heroInfo, _part, i, info, true, _equipInfo);
                    }
                    else
                    {
                        item.Init(_heroInfo, _part, i, null, true, _equipInfo);
                    }
                }
                else
                {
                    if (!isOtherHero)
                    {
                        if (gemstoneList != null && i < gemstoneList.Count)
                        {
                            item.Init(_heroInfo, _part, i, gemstoneList[i], true, _equipInfo);
                        }
                        else
                        {
                            // Own hero: holes past the gem list are open only up to openMaxNum.
                            item.Init(_heroInfo, _part, i, null, i <= openMaxNum, _equipInfo);
                        }
                    }
                    else
                    {
                        if (gemstoneList != null && i < gemstoneList.Count)
                        {
                            item.Init(_heroInfo, _part, i, gemstoneList[i], true, _equipInfo);
                        }
                        else
                        {
                            // Another player's hero: empty holes are always locked, with the lock
                            // text hidden.
                            item.Init(_heroInfo, _part, i, null, false, _equipInfo);
                            item.transform.Find("No/Lock/Label").gameObject.SetActive(false);
                        }
                    }
                }
            }
            _grid.Reposition();
            _sv.ResetPosition();
            // With no equipment or no gems, the label is hidden and the level and discount checks
            // are skipped.
            if (_equipInfo == null || gemstoneList == null || gemstoneList.Count <= 0)
            {
                _desLabel.gameObject.SetActive(false);
                return;
            }
            if (_heroInfo.level < HotProjectDefined.gemOpenLevel)
            {
                _desLabel.gameObject.SetActive(true);
                _desLabel.text = LangDefined.GetText("英雄等级不足,宝石未生效");
                return;
            }
            _desLabel.gameObject.SetActive(true);
            // The discount is shown as a percentage, so 0.5 displays as 50.
            if (_equipInfo.definition.gemStoneDiscount > 0)
            {
                _desLabel.text = string.Format(LangDefined.GetText("宝石已生效({0}%)"), _equipInfo.definition.gemStoneDiscount * 100);
            }
            else
            {
                _desLabel.text = LangDefined.GetText("装备不满足条件,宝石未生效");
            }
        }
        public override void OnDestory()
        {
        }
        /// <summary>
        /// Unsubscribes the same handlers OnEnable adds, so each enable/disable cycle leaves
        /// exactly one subscription per event.
        /// </summary>
        public override void OnDisable()
        {
            GemstoneManager.OnWearGemstone -= OnWearGemstone;
            GemstoneManager.OnPutGemstone -= OnPutGemstone;
            GemstoneManager.OnUpGemstone -= OnUpGemstone;
            FairArenaManager.OnHeroGemsStoneChange -= OnGemCHange;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
        }
        public override void OnEnable()
        {
            GemstoneManager.OnWearGemstone += OnWearGemstone;
            GemstoneManager.OnPutGemstone += OnPutGemstone;
            GemstoneManager.OnUpGemstone += OnUpGemstone;
            FairArenaManager.OnHeroGemsStoneChange += OnGemCHange;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
        }
        void OnGemCHange()
        {
            RefreshUI();
        }
        void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("Gemstone"));
        }
        void OnUpGemstone(uint arg1, uint arg2)
        {
            RefreshUI();
        }
        void OnPutGemstone(HeroInfo obj)
        {
            RefreshUI();
        }
        void OnWearGemstone(HeroInfo obj)
        {
            RefreshUI();
        }
        /// <summary>
        /// Start builds the rows from whatever Init has stored by then.
        /// </summary>
        public override void Start()
        {
            RefreshUI();
        }
    }
}

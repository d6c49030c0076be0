/*
 * Patches the bag information panel (BagInformationShow) so its item and equipment views show
 * extra text, buttons and rules. Each [ReplaceFunction] method first invokes the matching
 * __Hotfix_ field with the same arguments, then reads or changes the panel's fields by name
 * through ClassPrivateTool. Init stores the panel in the static Source, OnDisable clears it, and
 * the click, lock, enhance and per-second handlers work only on that one stored panel. OnEnable
 * subscribes those handlers and OnDisable unsubscribes the same set, so the two must stay paired.
 */
using System;
using System.Text;
using UnityEngine;
using wxb;
using Dalnoro.Defined;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.Enums;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Utils;
using Dalnoro.App.Activity;
using Dalnoro.Mount;
using Qingame.Utils;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Static-only patch class: all state lives in static fields, so a second panel passed to Init
    /// replaces the first in Source.
    /// </summary>
    [AutoInitAndRelease] 
    [ReplaceType(typeof(BagInformationShow))]
    public class HotBagInformationShow
    {
        /// <summary>
        /// Panel last passed to Init; the handlers below read it and do nothing while it is null,
        /// and OnDisable sets it back to null.
        /// </summary>
        public static BagInformationShow Source;
        /// <summary>
        /// Each field is invoked by the replacement method with the same suffix, always before that
        /// method's own changes, so those changes override what it set.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnUseClick;
        private static wxb.Hotfix __Hotfix_RefreshItem;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_RefreshEquip;

        /// <summary>
        /// Runs the hotfix Init, then shows or hides the bottom button grid. itemInfo is checked
        /// before equipInfo, so equipInfo is ignored whenever itemInfo is non-null, and the grid is
        /// left as it was when both are null.
        /// </summary>
        [ReplaceFunction]
        public static void Init(BagInformationShow source, ItemInfo itemInfo, EquipInfo equipInfo)
        {
            Source = source;
            __Hotfix_Init.Invoke(source, itemInfo, equipInfo);
            var _bottomGrid = ClassPrivateTool.GetPrivateField(source, "_bottomGrid") as UIGrid;
            if (itemInfo != null)
            {
                // Only the exact string "1" under "isSpecial" hides the grid; a missing key or any
                // other value shows it again. This matters because the panel object is reused
                // between items.
                if (itemInfo.passHotData.TryGetValue("isSpecial", out string value) && value == "1")
                {
                    _bottomGrid.gameObject.SetActive(false);
                    return;
                }
                _bottomGrid.gameObject.SetActive(true);
            }
            else if (equipInfo != null)
            {
                if (equipInfo.passHotData.TryGetValue("isSpecial", out string value) && value == "1")
                {
                    _bottomGrid.gameObject.SetActive(false);
                    return;
                }
                _bottomGrid.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Use handler: blocks expired timed items, sends three item sections to their own panels,
        /// and falls back to the hotfix OnUseClick for everything else.
        /// </summary>
        [ReplaceFunction]
        public static void OnUseClick(BagInformationShow source, GameObject go)
        {
            var _itemInfo = ClassPrivateTool.GetPrivateField(source, "_itemInfo") as ItemInfo;
            // MaxValue and MinValue both mean "no expiry", so the timeout check runs only for a
            // real end time whose definition asks for it to be shown.
            if (_itemInfo != null && _itemInfo.endTime != DateTime.MaxValue && _itemInfo.endTime != DateTime.MinValue)
            {
                if (HotItemDefinition.ShowEndTime(_itemInfo.definition))
                {
                    // Whole seconds left, truncated toward zero: with 0.8 s left, num is 0 and the
                    // item already counts as expired.
                    var num = (int)(_itemInfo.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds;
                    if (num <= 0)
                    {
                        UIManager.ShowFloatTips("已过期", 1f);
                        return;
                    }
                }
            }
            if (_itemInfo.definition.section == ItemSection.SpecialDestiny)
            {
                UIManager.ShowModule("TopNamingPanel", _itemInfo);
                return;
            }
            if (_itemInfo.definition.section == ItemSection.MailPeripheralsBox)
            {
                UIManager.ShowModule("MailPeripheralPanel", _itemInfo);
                return;
            }
            // A single bag is used at once with an amount of 1; with a count of 2 or more the
            // batch-use panel opens so an amount can be chosen.
            if (_itemInfo.definition.section == ItemSection.DuplicateResourceBag)
            {
                if (_itemInfo.count == 1)
                {
                    HotItemManager.UseDuplicateResourceBag(_itemInfo, 1);
                    return;
                }
                UIManager.ShowModule("BatchUsePanel", _itemInfo);
                return;
            }
            __Hotfix_OnUseClick.Invoke(source, go);
        }

        /// <summary>
        /// True when the item definition's "timeOutActId" entry names at least one activity whose
        /// open state is Over. For "101,102", if 101 is still open and 102 is Over, the loop
        /// returns true at 102. An empty or missing entry gives false.
        /// </summary>
        public static bool CanNotSell(ItemInfo _itemInfo)
        {
            var actIds = string.Empty;
            _itemInfo.definition.passHotData.TryGetValue("timeOutActId", out actIds);
            if (!string.IsNullOrEmpty(actIds))
            {
                var itemArray = actIds.ToStringArray(',');
                if (itemArray != null && itemArray.Length > 0)
                {
                    for (int i = 0; i < itemArray.Length; i++)
                    {
                        // Each entry goes through Convert.ToUInt32, so a non-numeric entry throws
                        // a FormatException instead of being skipped.
                        var id = Convert.ToUInt32(itemArray[i]);
                        var state = ActivityManager.GetActivityOpenState(id);
                        if (state == ActivityOpenState.Over)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Item-view refresh. It hides the gem lock, runs the hotfix RefreshItem, then adjusts the
        /// sell and details buttons, the description text, gem attributes, the worn label and the
        /// expiry label. At the end it re-lays out the top grid.
        /// </summary>
        [ReplaceFunction]
        private static void RefreshItem(BagInformationShow source)
        {
            // Hidden first so that only the gem branch below can switch it back on; for other
            // items it stays hidden.
            var lockButton = source.transform.Find("TopGrid/LockButton");
            if (lockButton != null)
            {
                lockButton.gameObject.SetActive(false);
            }
            __Hotfix_RefreshItem?.Invoke(source);
            var _itemInfo = (ItemInfo)ClassPrivateTool.GetPrivateField(source, "_itemInfo");
            #region 活动过期则屏蔽出售
            // Sell is hidden once any linked activity has ended, whatever the hotfix refresh set.
            if (CanNotSell(_itemInfo))
            {
                var _sellBtn = ClassPrivateTool.GetPrivateField(source, "_sellBtn") as GameObject;
                _sellBtn.SetActive(false);
            }
            #endregion

            if (_itemInfo.definition.section == ItemSection.LevelBuff)
            {
                #region 关卡buff隐藏效果按钮
                if (_itemInfo.definition.isShowHide)
                {
                    var _detailsBtn = ClassPrivateTool.GetPrivateField(source, "_detailsBtn") as GameObject;
                    _detailsBtn.SetActive(false);
                }
                #endregion
            }
            // Timed items get the plain description plus a remaining-time line. RefreshTime
            // rewrites that line each time it runs, because OnEnable registers it with
            // Tick.AddSecondsInvoke.
            if (HotItemDefinition.ShowEndTime(_itemInfo.definition))
            {
                #region 过期时间信息
                if (_itemInfo != null && _itemInfo.endTime != DateTime.MaxValue && _itemInfo.endTime != DateTime.MinValue)
                {
                    var _desLabel = (UILabel)ClassPrivateTool.GetPrivateField(source, "_desLabel");
                    _desLabel.text = _itemInfo.definition.des;
                    // Negative spans are clamped to 0 before formatting, so an expired item shows
                    // zero time left rather than a negative offset.
                    var leftSeconds = Math.Max(0, (int)(_itemInfo.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds);
                    if (leftSeconds >= 0)
                    {
                        var offsetString = TimeUtil.GetFullOffsetString(leftSeconds);
                        _desLabel.text += string.Format(LangDefined.GetText("\n剩余时间:{0}"), offsetString);
                    }
                }
                else
                {
                    var _desLabel = (UILabel)ClassPrivateTool.GetPrivateField(source, "_desLabel");
                    _desLabel.text = _itemInfo.definition.des;
                }
                #endregion
            }
            else
            {
                // Resource bags fill the "{0}" in their description with the yield of the level
                // being fought. The income entry must match the bag on both type (effectNum1) and
                // id (effectNum2).
                if (_itemInfo.definition.section == ItemSection.DuplicateResourceBag)
                {
                    var _desLabel = (UILabel)ClassPrivateTool.GetPrivateField(source, "_desLabel");
                    _desLabel.text = _itemInfo.definition.des;
                    var levelDefinition = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
                    for (int i = 0; i < levelDefinition.income.Count; i++)
                    {
                        if (_itemInfo.definition.effectNum1 == levelDefinition.income[i].type
                            && _itemInfo.definition.effectNum2 == levelDefinition.income[i].id)
                        {
                            var totalTime = _itemInfo.definition.effectNum3;
                            // Projected amount is count times the bag's duration (effectNum3)
                            // divided by the level's dropTime: count 50, effectNum3 3600, dropTime
                            // 60 gives (50*3600)/60 = 3000.
                            var incomeNum = (int)((levelDefinition.income[i].count * totalTime) / levelDefinition.dropTime);
                            var itemName = ItemDefined.GetInstance().GetItemName(levelDefinition.income[i].id);
                            // string.Format is applied only when the placeholder is present, so a
                            // description without "{0}" is left unchanged.
                            if (_desLabel.text.Contains("{0}"))
                            {
                                _desLabel.text = string.Format(_desLabel.text, TextUtil.ShowGetNum(incomeNum));
                            }
                            break;
                        }
                    }
                }
                // Items without a shown end time stop the per-second rewrite. It stays off until
                // the next OnEnable adds it again.
                Tick.RemoveSecondsInvoke(RefreshTime);
            }
            // Gem view. It picks the gem level, builds the attribute and slot text in front of the
            // current description, and can add a list of possible extra attributes.
            if (_itemInfo.definition.section == ItemSection.Gem)
            {
                #region 宝石属性
                var gLv = 1u;
                // A "gemLvMax" entry makes the text describe the gem at its maximum level and
                // appends "(Lv.N)" to the name. Such gems never show the lock button.
                if (_itemInfo.passHotData.ContainsKey("gemLvMax"))
                {
                    gLv = GemstoneDefined.GetInstance().GetGemstoneMax(_itemInfo.itemId);
                    var _nameLabel = ClassPrivateTool.GetPrivateField(source, "_nameLabel") as UILabel;
                    _nameLabel.text += $"(Lv.{gLv})";
                }
                else
                {
                    var isShowLock = true;
                    //某些情况需要关闭宝石锁
                    var uiData = source.transform.GetComponent<UIData>();
                    if (uiData != null)
                    {
                        // An entry keyed "isShowGemLcok" with value 0 in the panel's UIData
                        // suppresses the lock button. A missing entry or any other value keeps it.
                        var uiDataInfo = uiData._dateList.Find(p => p.key == "isShowGemLcok");
                        if (uiDataInfo != null && uiDataInfo.value == 0)
                        {
                            isShowLock = false;
                        }
                    }
                    if (lockButton != null && isShowLock)
                    {
                        lockButton.gameObject.SetActive(true);
                        // The toggle mirrors the item's current lock state, so a click in
                        // OnLockClick requests the opposite state.
                        lockButton.GetComponent<ToggleButton>().selected = _itemInfo.IsLock();
                    }
                }
                var gDef = GemstoneDefined.GetInstance().GetGemstoneDefinition(_itemInfo.itemId, gLv);
                if (gDef != null)
                {
                    var builder = new StringBuilder();
                    var isShowGem = false;
                    // When emptyHotObject holds "gem", only the labelled base attribute is listed
                    // and the possible extra attributes are appended later. Otherwise both the
                    // base and the camp attribute are listed, with no extra section.
                    if (_itemInfo.emptyHotObject != null && _itemInfo.emptyHotObject.ContainsKey("gem"))
                    {
                        builder.Append(LangDefined.GetText("基础属性:"));
                        builder.Append(GetGemStr(gDef.baseAttr, gDef.baseValue));
                        isShowGem = true;
                    }
                    else
                    {
                        builder.Append(GetGemStr(gDef.baseAttr, gDef.baseValue));
                        builder.Append(GetGemStr(gDef.exCampAttr, gDef.exCampValue, gDef.exCamp));
                    }
                    var def = GemstoneDefined.GetInstance().GetGemstoneGroupDefinition(_itemInfo.itemId);
                    if (def != null)
                    {
                        builder.Append(LangDefined.GetText("可装备部位："));
                        var partList = def.partList;
                        // Slot names are joined by "、" and the last is followed by a newline: A,
                        // B, C gives "A、B、C\n". An empty list leaves only the heading.
                        for (int i = 0; i < partList.Count; i++)
                        {
                            builder.Append(EquipPart.GetName(partList[i]));
                            if (i == partList.Count - 1)
                            {
                                builder.Append("\n");
                                continue;
                            }
                            builder.Append("、");
                        }
                    }
                    var _desLabel = ClassPrivateTool.GetPrivateField(source, "_desLabel") as UILabel;
                    // The description already built above (including any remaining-time line) goes
                    // after the attribute and slot text, not before it.
                    builder.Append(_desLabel.text);
                    if (isShowGem && def != null)
                    {
                        builder.Append(LangDefined.GetText("\n可能附加的额外属性:"));
                        var gemGroupDefs = GemstoneDefined.GetInstance().GetGemstoneGroupDefList(def.group);
                        for (int i = 0; i < gemGroupDefs.Count; i++)
                        {
                            var groupDef = gemGroupDefs[i];
                            GemstoneDefinition subDef = null;
                            // Level 1 uses each group entry's subDef; higher levels search subList
                            // for the same level. Entries with no match add nothing.
                            if (gLv == 1)
                            {
                                subDef = groupDef.subDef;
                            }
                            else
                            {
                                subDef = groupDef.subList.Find(p => p.level == gLv);
                            }
                            if (subDef != null)
                            {
                                builder.Append(GetGemStrGroup(subDef.exCampAttr, subDef.exCampValue, subDef.exCamp));
                            }
                        }
                    }
                    _desLabel.text = builder.ToString();
                }
                #endregion
            }
            #region 穿戴显示（宝石）
            // "GemLabel" is shown only for gems. Worn gems show the wearer's name, or a generic
            // worn text if that hero cannot be found. Unworn gems show the opening hero level from
            // HotProjectDefined.gemOpenLevel.
            var gemLabel = source.transform.Find("GemLabel");
            if (gemLabel != null)
            {
                if (_itemInfo.definition.section == ItemSection.Gem)
                {
                    gemLabel.gameObject.SetActive(true);
                    if (_itemInfo.useUid != 0)
                    {
                        var heroInfo = HeroManager.GetInfoByUid(_itemInfo.useUid);
                        if (heroInfo != null)
                        {
                            gemLabel.GetComponent<UILabel>().text = string.Format(LangDefined.GetText("{0}装备中"), heroInfo.name);
                        }
                        else
                        {
                            gemLabel.GetComponent<UILabel>().text = LangDefined.GetText("装备中");
                        }
                    }
                    else
                    {
                        gemLabel.GetComponent<UILabel>().text = string.Format(LangDefined.GetText("英雄{0}级后可使用"), HotProjectDefined.gemOpenLevel);
                    }
                }
                else
                {
                    gemLabel.gameObject.SetActive(false);
                }
            }
            #endregion
            var expirationTimeLabel = source.transform.Find("ExpirationTimeLabel");
            if (expirationTimeLabel != null)
            {
                // MaxValue marks a definition with no fixed expiry. Any other value is printed
                // with a date pattern that is itself fetched through LangDefined.GetText.
                if (_itemInfo.definition.expirationTime != DateTime.MaxValue)
                {
                    expirationTimeLabel.gameObject.SetActive(true);
                    expirationTimeLabel.GetComponent<UILabel>().text = string.Format(LangDefined.GetText("过期时间:{0}"), _itemInfo.definition.expirationTime.ToString(LangDefined.GetText("yyyy年MM月dd日HH点mm分ss秒")));
                }
                else
                {
                    expirationTimeLabel.gameObject.SetActive(false);
                }
            }
            ((UICellContainer)(ClassPrivateTool.GetPrivateField(source, "_topGrid") as UIGrid)).Reposition();
        }

        /// <summary>
        /// Formats one attribute as "name+value\n", adding "(camp name)" when camp is non-zero. An
        /// empty type or an unknown attribute gives an empty string, so callers can append the
        /// result without checks.
        /// </summary>
        private static string GetGemStr(string type, double value, byte camp = 0)
        {
            if (string.IsNullOrEmpty(type))
            {
                return string.Empty;
            }
            var definition = AttributeDefined.GetInstance().GetAttributeDefinition(type);

            if (definition != null)
            {
                if (camp != 0)
                {
                    //克制阵营才显示阵营名称 
                    return string.Format("{0}+{1}({2})\n", definition.typeName, AttributeDefined.GetInstance().GetShowValue(definition, value), UnitCamp.GetName(camp));
                }
                return string.Format("{0}+{1}\n", definition.typeName, AttributeDefined.GetInstance().GetShowValue(definition, value));
            }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup as GetGemStr, but the line starts with a newline and two spaces of indent:
        /// "\n  name+value". This suits entries appended under the "possible extra attributes"
        /// heading.
        /// </summary>
        private static string GetGemStrGroup(string type, double value, byte camp = 0)
        {
            if (string.IsNullOrEmpty(type))
            {
                return string.Empty;
            }
            var definition = AttributeDefined.GetInstance().GetAttributeDefinition(type);

            if (definition != null)
            {
                if (camp != 0)
                {
                    //克制阵营才显示阵营名称 
                    return string.Format("\n  {0}+{1}({2})", definition.typeName, AttributeDefined.GetInstance().GetShowValue(definition, value), UnitCamp.GetName(camp));
                }
                return string.Format("\n  {0}+{1}", definition.typeName, AttributeDefined.GetInstance().GetShowValue(definition, value));
            }
            return string.Empty;
        }

        /// <summary>
        /// Per-second callback. While the stored panel is active in the hierarchy and its item has
        /// a shown end time, it rebuilds the description with the remaining time. Otherwise it
        /// unregisters itself. When Source is null or the panel is inactive it does nothing and
        /// stays registered.
        /// </summary>
        public static void RefreshTime()
        {
            if (Source != null && Source.gameObject.activeInHierarchy)
            {
                var _itemInfo = (ItemInfo)ClassPrivateTool.GetPrivateField(Source, "_itemInfo");
                if (_itemInfo != null && _itemInfo.endTime != DateTime.MaxValue && _itemInfo.endTime != DateTime.MinValue && HotItemDefinition.ShowEndTime(_itemInfo.definition))
                {
                    var _desLabel = (UILabel)ClassPrivateTool.GetPrivateField(Source, "_desLabel");
                    _desLabel.text = _itemInfo.definition.des;
                    var leftSeconds = Math.Max(0, (int)(_itemInfo.endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds);
                    if (leftSeconds >= 0)
                    {
                        var offsetString = TimeUtil.GetFullOffsetString(leftSeconds);
                        _desLabel.text += string.Format(LangDefined.GetText("\n剩余时间:{0}"), offsetString);
                    }
                    return;
                }
                Tick.RemoveSecondsInvoke(RefreshTime);
            }
        }
        #region 出售
        /// <summary>
        /// Runs the hotfix OnEnable, then wires the sell, artifact look, artifact enhance and gem
        /// lock buttons if they exist. It also starts the per-second refresh and listens for gem
        /// lock changes. Because the handlers are static, each extra OnEnable without an OnDisable
        /// adds one more subscription.
        /// </summary>
        [ReplaceFunction]
        private static void OnEnable(BagInformationShow source)
        {
            __Hotfix_OnEnable.Invoke(source);
            var sellBtn = source.transform.Find("EquipGroup/SellBtn");
            if (sellBtn != null)
            {
                UIEventListener.Get(sellBtn.gameObject).onClick += OnEquipSellClick;
            }
            var artifactLookButton = source.transform.Find("EquipGroup/ArtifactLookButton");
            if (artifactLookButton != null)
            {
                UIEventListener.Get(artifactLookButton.gameObject).onClick += OnArtifactLookClick;
                // The book-enhance listener is tied to the look button's existence, and OnDisable
                // removes it under the same condition.
                ArtifactEnhanceManager.OnArtifactBookEnhance += OnArtifactBookEnhance;
            }
            var artifactEnhanceButton = source.transform.Find("EquipGroup/ArtifactEnhanceButton");
            if (artifactEnhanceButton != null)
            {
                UIEventListener.Get(artifactEnhanceButton.gameObject).onClick += OnArtifactEnhanceClick;
            }
            var lockButton = source.transform.Find("TopGrid/LockButton");
            if (lockButton != null)
            {
                UIEventListener.Get(lockButton.gameObject).onClick += OnLockClick;
            }
            Tick.AddSecondsInvoke(RefreshTime);
            GemstoneManager.OnLockGemstone += OnLockGemstone;
        }

        /// <summary>
        /// Before the hotfix OnDisable runs, an artifact book (part 6, artifactGrowId 0,
        /// "ArtifactBook" = "1") that has enhance definitions gets a new inscription info built
        /// from those definitions. It then removes exactly what OnEnable added and clears Source.
        /// </summary>
        [ReplaceFunction]
        private static void OnDisable(BagInformationShow source)
        {
            if (Source != null)
            {
                var _equipInfo = ClassPrivateTool.GetPrivateField(Source, "_equipInfo") as EquipInfo;
                if (_equipInfo != null && _equipInfo.definition.part == 6 && _equipInfo.definition.artifactGrowId == 0)
                {
                    if (_equipInfo.passHotData.TryGetValue("ArtifactBook", out string value) && value == "1")
                    {
                        var enhanceDefs = ArtifactEnhanceDefined.GetInstance().GetDefList(_equipInfo.equipId);
                        if (enhanceDefs != null && enhanceDefs.Count > 0)
                        {
                            var inscriptionInfo = new EquipInscriptionInfo();
                            inscriptionInfo.equipId = _equipInfo.equipId;
                            inscriptionInfo.SetArtifactBook(enhanceDefs);
                            HotEquipInfoUtil.SetEquipInscriptionInfo(_equipInfo, inscriptionInfo);
                        }
                    }
                }
            }
            __Hotfix_OnDisable.Invoke(source);
            var sellBtn = source.transform.Find("EquipGroup/SellBtn");
            if (sellBtn != null)
            {
                UIEventListener.Get(sellBtn.gameObject).onClick -= OnEquipSellClick;
            }
            var artifactLookButton = source.transform.Find("EquipGroup/ArtifactLookButton");
            if (artifactLookButton != null)
            {
                UIEventListener.Get(artifactLookButton.gameObject).onClick -= OnArtifactLookClick;
                ArtifactEnhanceManager.OnArtifactBookEnhance -= OnArtifactBookEnhance;
            }
            var artifactEnhanceButton = source.transform.Find("EquipGroup/ArtifactEnhanceButton");
            if (artifactEnhanceButton != null)
            {
                UIEventListener.Get(artifactEnhanceButton.gameObject).onClick -= OnArtifactEnhanceClick;
            }
            var lockButton = source.transform.Find("TopGrid/LockButton");
            if (lockButton != null)
            {
                UIEventListener.Get(lockButton.gameObject).onClick -= OnLockClick;
            }
            GemstoneManager.OnLockGemstone -= OnLockGemstone;
            Tick.RemoveSecondsInvoke(RefreshTime);
            // Cleared last so that every handler still subscribed elsewhere sees null and returns.
            Source = null;
        }

        /// <summary>
        /// Gem-lock event: acts only on the item currently shown, copies the lock state from
        /// ItemManager's own instance when that is a different object, and then calls the panel's
        /// RefreshItem by name so the toggle is redrawn.
        /// </summary>
        private static void OnLockGemstone(uint itemId)
        {
            if (Source != null && Source.gameObject.activeSelf)
            {
                var _itemInfo = (ItemInfo)ClassPrivateTool.GetPrivateField(Source, "_itemInfo");
                if (_itemInfo != null && _itemInfo.itemId == itemId)
                {
                    var topInfo = ItemManager.GetItemInfo(itemId);
                    if (topInfo != _itemInfo && topInfo != null)
                    {
                        _itemInfo.SetLock(topInfo.IsLock());
                    }
                    ClassPrivateTool.CallPrivateMethod(Source, "RefreshItem");
                }
            }
        }

        /// <summary>
        /// Sends a lock request with the inverted lock state for gems only. The local state changes
        /// later, when OnLockGemstone handles the resulting event.
        /// </summary>
        private static void OnLockClick(GameObject go)
        {
            if (Source != null && Source.gameObject.activeSelf)
            {
                var _itemInfo = (ItemInfo)ClassPrivateTool.GetPrivateField(Source, "_itemInfo");
                if (_itemInfo != null && _itemInfo.definition.section == ItemSection.Gem)
                {
                    GemstoneManager.ReqLock(_itemInfo.itemId, !_itemInfo.IsLock());
                }
            }
        }

        /// <summary>
        /// Toggles the sibling "ArtifactEnhance" object under the panel's parent UIGrid. Opening it
        /// initialises the group with the shown equipment; closing it just hides it. The grid is
        /// repositioned in both cases so the layout follows the change.
        /// </summary>
        private static void OnArtifactEnhanceClick(GameObject go)
        {
            if (Source != null && Source.gameObject.activeSelf)
            {
                var tableTf = Source.transform.parent.GetComponent<UIGrid>();
                if (tableTf != null)
                {
                    var tf = tableTf.transform.Find("ArtifactEnhance");
                    if (tf != null)
                    {
                        if (tf.gameObject.activeSelf)
                        {
                            tf.gameObject.SetActive(false);
                        }
                        else
                        {
                            var _equipInfo = ClassPrivateTool.GetPrivateField(Source, "_equipInfo") as EquipInfo;
                            if (_equipInfo != null)
                            {
                                tf.gameObject.SetActive(true);
                                GetArtifactEnhance(tf).Init(_equipInfo);
                            }
                        }
                    }
                    tableTf.Reposition();
                }
            }
        }

        /// <summary>
        /// Attaches a HotfixItem on first use, named after EquipSwitchArtifactEnhanceGroup, and
        /// returns its panel. Later calls reuse the existing component. The "as" cast yields null
        /// if the panel is of another type.
        /// </summary>
        private static EquipSwitchArtifactEnhanceGroup GetArtifactEnhance(Transform tf)
        {
            var hotfixItem = tf.GetComponent<HotfixItem>();
            if (hotfixItem == null)
            {
                hotfixItem = tf.AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(EquipSwitchArtifactEnhanceGroup).Name);
            }
            return hotfixItem.panel as EquipSwitchArtifactEnhanceGroup;
        }

        /// <summary>
        /// Refreshes the equipment view only when the enhanced equipment is the very object being
        /// shown (reference equality).
        /// </summary>
        private static void OnArtifactBookEnhance(EquipInfo obj)
        {
            if (Source == null || !Source.gameObject.activeSelf)
            {
                return;
            }
            var _equipInfo = ClassPrivateTool.GetPrivateField(Source, "_equipInfo") as EquipInfo;
            if (_equipInfo != null && _equipInfo == obj)
            {
                ClassPrivateTool.CallPrivateMethod(Source, "RefreshEquip");
            }
        }

        /// <summary>
        /// Opens the inscription panel under the same artifact-book conditions that RefreshEquip
        /// uses to show this button.
        /// </summary>
        private static void OnArtifactLookClick(GameObject go)
        {
            if (Source == null)
            {
                return;
            }
            var _equipInfo = ClassPrivateTool.GetPrivateField(Source, "_equipInfo") as EquipInfo;
            if (_equipInfo != null && _equipInfo.definition.part == 6 && _equipInfo.definition.artifactGrowId == 0)
            {
                if (_equipInfo.passHotData.TryGetValue("ArtifactBook", out string value) && value == "1")
                {
                    var enhanceDefs = ArtifactEnhanceDefined.GetInstance().GetDefList(_equipInfo.equipId);
                    if (enhanceDefs != null && enhanceDefs.Count > 0)
                    {
                        UIManager.ShowModule(HotfixUIModuleName.ArtifactInscriptionPanel, new object[] { _equipInfo });
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Forwards the equipment sell click to the panel's own OnSellClick by name, passing the
        /// clicked object.
        /// </summary>
        private static void OnEquipSellClick(GameObject go)
        {
            if (Source != null && Source.gameObject.activeInHierarchy)
                ClassPrivateTool.CallPrivateMethod(Source, "OnSellClick", go);
        }
        /// <summary>
        /// Equipment-view refresh: hides the lock and both artifact buttons, runs the hotfix
        /// RefreshEquip, then re-decides the artifact buttons, attributes, sell button, worn label
        /// and expiry label.
        /// </summary>
        [ReplaceFunction]
        private static void RefreshEquip(BagInformationShow source)
        {
            var lockButton = source.transform.Find("TopGrid/LockButton");
            if (lockButton != null)
            {
                lockButton.gameObject.SetActive(false);
            }
            __Hotfix_RefreshEquip.Invoke(source);
            var _equipInfo = ClassPrivateTool.GetPrivateField(source, "_equipInfo") as EquipInfo;
            var _equipGroup = ClassPrivateTool.GetPrivateField(source, "_equipGroup") as EquipAttrGroup;

            var artifactLookButton = source.transform.Find("EquipGroup/ArtifactLookButton");
            if (artifactLookButton != null)
            {
                artifactLookButton.gameObject.SetActive(false);
            }
            var artifactEnhanceButton = source.transform.Find("EquipGroup/ArtifactEnhanceButton");
            if (artifactEnhanceButton != null)
            {
                artifactEnhanceButton.gameObject.SetActive(false);
            }
            // Among equipment with part 6, artifactGrowId 0 and enhance definitions, books
            // ("ArtifactBook" = "1") get the look button. All others get the enhance button.
            // Without enhance definitions, neither button appears.
            if (_equipInfo != null && _equipInfo.definition.part == 6 && _equipInfo.definition.artifactGrowId == 0)
            {
                if (_equipInfo.passHotData.TryGetValue("ArtifactBook", out string value) && value == "1")
                {
                    var enhanceDefs = ArtifactEnhanceDefined.GetInstance().GetDefList(_equipInfo.equipId);
                    if (enhanceDefs != null && enhanceDefs.Count > 0)
                    {
                        if (artifactLookButton != null)
                        {
                            artifactLookButton.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    var enhanceDefs = ArtifactEnhanceDefined.GetInstance().GetDefList(_equipInfo.equipId);
                    if (enhanceDefs != null && enhanceDefs.Count > 0)
                    {
                        if (artifactEnhanceButton != null)
                        {
                            artifactEnhanceButton.gameObject.SetActive(true);
                        }
                    }
                }
            }
            var inscriptionInfo = _equipInfo.GetEquipInscriptionInfo();
            var camp = (byte)0;
            HeroInfo heroInfo = null;
            // The wearing hero supplies both the camp passed to the inscription attributes and the
            // name used in the worn label further down.
            if (_equipInfo.useUid != 0)
            {
                heroInfo = HeroManager.GetInfoByUid(_equipInfo.useUid);
                if (heroInfo != null)
                {
                    camp = heroInfo.definition.camp;
                }
            }
            _equipGroup.ShowAttrEquipInfo(_equipInfo.definition
            , heroInfo
            , 0);
            HotEquipUtil.SetArtifactInscriptionAttr(_equipGroup, _equipInfo, camp);
            var gemLabel = source.transform.Find("GemLabel");
            if (gemLabel != null)
            {
                gemLabel.gameObject.SetActive(false);
            }
            var sellBtn = source.transform.Find("EquipGroup/SellBtn");
            if (sellBtn != null)
            {
                if (_equipInfo != null)
                {
                    // Sell visibility is decided in order: price non-zero, then hidden while
                    // ItemTipsNewSkin is open, then hidden again further down for worn equipment.
                    // Each later step only hides.
                    sellBtn.gameObject.SetActive(_equipInfo.definition.price != 0);
                }
                else
                {
                    sellBtn.gameObject.SetActive(false);
                }
                if (ItemTipsNewSkin.IsOpen)
                {
                    sellBtn.gameObject.SetActive(false);
                }
            }
            if (_equipInfo != null)
            {
                // MagicInfo repeats ShowAttrEquipInfo with no hero and its magicAttrId, replacing
                // the call made above for that equipment.
                if (_equipInfo is MagicInfo)
                {
                    _equipGroup.ShowAttrEquipInfo(_equipInfo.definition, null, ((MagicInfo)_equipInfo).magicAttrId);
                }
            }
            var expirationTimeLabel = source.transform.Find("ExpirationTimeLabel");
            if (expirationTimeLabel != null)
            {
                expirationTimeLabel.gameObject.SetActive(false);
            }
            // Worn equipment cannot be sold from here and shows the wearer's name in "GemLabel",
            // or the generic worn text when the hero is not found.
            if (_equipInfo != null && _equipInfo.useUid != 0)
            {
                if (sellBtn != null)
                    sellBtn.gameObject.SetActive(false);
                #region 穿戴显示（宝石）
                if (gemLabel != null)
                {
                    gemLabel.gameObject.SetActive(true);
                    if (heroInfo != null)
                    {
                        gemLabel.GetComponent<UILabel>().text = string.Format(LangDefined.GetText("{0}装备中"), heroInfo.name);
                    }
                    else
                    {
                        gemLabel.GetComponent<UILabel>().text = LangDefined.GetText("装备中");
                    }
                }
                #endregion
            }
        }

    }
}

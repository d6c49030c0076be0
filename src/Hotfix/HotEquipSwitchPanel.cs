/*
 * Replaces several methods of Dalnoro.Module.EquipSwitchPanel with static versions that reach the
 * panel's private fields and methods by name through ClassPrivateTool and call the matching
 * wxb.Hotfix field to run the panel's own code. Init decides whether a gemstone group sits beside
 * the equipment and sizes the grid. RefreshPutGroup loads artifact inscription data into two
 * UIObjectData holders before its wrapped call. ShowWearingEquip sets which buttons and labels
 * show, based on hero activity, FairArena pass data and equipment part. OnEnable stores the panel
 * in the static _panel and subscribes click and manager-event handlers, OnDisable removes them and
 * clears _panel, and each subscribed handler checks _panel before acting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// The class has only static members, so its only state is _panel and the wxb.Hotfix fields.
    /// </summary>
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(Dalnoro.Module.EquipSwitchPanel))]
    class HotEquipSwitchPanel
    {
        /// <summary>
        /// Set by OnEnable and cleared by OnDisable; because it is static, the event handlers act
        /// only on the most recently enabled panel.
        /// </summary>
        static Dalnoro.Module.EquipSwitchPanel _panel;

        /// <summary>
        /// Each __Hotfix_ field pairs by name with a replaced method below, and that method calls
        /// the field's Invoke with the panel and its own arguments.
        /// </summary>
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_RefreshPutGroup;
        static wxb.Hotfix __Hotfix_ShowWearingEquip;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        static wxb.Hotfix __Hotfix_OnWearClick;

        [wxb.ReplaceFunction]
        static void Awake(Dalnoro.Module.EquipSwitchPanel panel)
        {
            // The panel's own Awake runs first, so _buttonGrid and _putButton already hold the
            // values it assigned before they are read below.
            __Hotfix_Awake.Invoke(panel);

            var tempTf = (ClassPrivateTool.GetPrivateField(panel, "_buttonGrid") as UIGrid).transform.Find("PutButton");
            // When _buttonGrid has a child named PutButton, the object in _putButton is hidden and
            // the field is pointed at that child, so later reads of _putButton, such as in
            // ShowWearingEquip, act on the grid's button; without that child the field is left as
            // it was.
            if (tempTf != null)
            {
                var _putButton = ClassPrivateTool.GetPrivateField(panel, "_putButton") as GameObject;
                _putButton.SetActive(false);
                ClassPrivateTool.SetPrivateField(panel, "_putButton", tempTf.gameObject);
            }

        }

        [wxb.ReplaceFunction]
        public static void Init(Dalnoro.Module.EquipSwitchPanel panel, object obj = null, bool isResume = false)
        {
            // These two objects are hidden before __Hotfix_Init runs, so anything that call
            // switches on stays on; ShowWearingEquip decides their final state later.
            panel.transform.Find("Grid/OtherEquip/ChangeButton").gameObject.SetActive(false);
            panel.transform.Find("Grid/OtherEquip/ButtonGrid/IndexLabel").gameObject.SetActive(false);

            __Hotfix_Init.Invoke(panel, obj, isResume);

            // These fields are read after __Hotfix_Init, so they reflect the values that call has
            // just stored from obj.
            var _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as Dalnoro.App.Property.HeroInfo;
            var _otherEquipInfo = ClassPrivateTool.GetPrivateField(panel, "_otherEquipInfo") as Dalnoro.App.Property.EquipInfo;
            var _wearEquipInfoGroup = ClassPrivateTool.GetPrivateField(panel, "_wearEquipInfoGroup") as Dalnoro.Module.EquipSwitchInfoGroup;
            var _grid = ClassPrivateTool.GetPrivateField(panel, "_grid") as UIGrid;

            // Three cases set isOpenGemstone: any hero carrying a FairArena key with a part of 4
            // or below; the player's own active hero with a part of 4 or below whose level reaches
            // gemOpenLevel, or, below that level, whose "Gem" list has a non-empty entry for the
            // part; or another hero with a non-empty "Gem" entry, with no part or activity limit.
            // Example: own active hero below gemOpenLevel, part 3, Gem list holding part 3 with
            // two stones gives true.
            var isOpenGemstone = false;
            var _equipInfo = ClassPrivateTool.GetPrivateField(panel, "_equipInfo") as Dalnoro.App.Property.EquipInfo;
            var isOtherHero = HotHeroMainPanel.IsOtherHero(_heroInfo);

            // Only the presence of the FairArena key counts here, unlike ShowWearingEquip and
            // OnWearClick, which also require its value to be "1".
            if (_heroInfo != null && _heroInfo.passHotData.ContainsKey("FairArena")
                && _equipInfo != null && _equipInfo.definition.part <= 4)
            {
                isOpenGemstone = true;
            }
            else if (!isOtherHero)
            {
                if (_heroInfo != null && _heroInfo.isActive && _equipInfo != null && _equipInfo.definition.part <= 4)
                {
                    if (_heroInfo.level >= HotProjectDefined.gemOpenLevel)
                    {
                        isOpenGemstone = true;
                    }
                    else
                    {
                        object tempObj;
                        // The "Gem" entry is cast with as, so a value of another type leaves
                        // tempGemList null; Find then returns the first entry whose part matches
                        // the equipment's part.
                        if (_heroInfo.emptyHotObject != null && _heroInfo.emptyHotObject.TryGetValue("Gem", out tempObj))
                        {
                            var tempGemList = tempObj as List<Dalnoro.App.Property.EquipGemstonePartInfo>;
                            var tempGemInfo = tempGemList.Find(p => p.part == _equipInfo.definition.part);
                            if (tempGemInfo != null && tempGemInfo.list.Count > 0)
                            {
                                isOpenGemstone = true;
                            }
                        }
                    }
                }
            }
            else
            {
                object tempObj;
                // This branch applies to heroes HotHeroMainPanel.IsOtherHero reports as another
                // player's, and it also runs when _heroInfo is null, since that case is not
                // other-hero only by the first test.
                if (_equipInfo != null && _heroInfo.emptyHotObject != null && _heroInfo.emptyHotObject.TryGetValue("Gem", out tempObj))
                {
                    var tempGemList = tempObj as List<Dalnoro.App.Property.EquipGemstonePartInfo>;
                    var tempGemInfo = tempGemList.Find(p => p.part == _equipInfo.definition.part);
                    if (tempGemInfo != null && tempGemInfo.list.Count > 0)
                    {
                        isOpenGemstone = true;
                    }
                }
            }

            // The gemstone group is shown only in the single-item view, with no comparison
            // equipment and the wearing group hidden; the wider cells (460 versus 410) and the
            // grid moved to the local origin make room for it.
            if (isOpenGemstone && _otherEquipInfo == null && !_wearEquipInfoGroup.gameObject.activeSelf)
            {
                _grid.cellWidth = 460;
                _grid.transform.localPosition = Vector3.zero;

                // GetGemstone reuses the component created on an earlier Init, so reopening the
                // panel keeps the same group and only re-runs its Init with the hero, part and
                // equipment.
                var tempGemstone = GetGemstone(_grid.transform.Find("GemstoneEquip"), panel.GetComponent<Dalnoro.Mount.PrefabMount>());
                tempGemstone.gameObject.SetActive(true);
                tempGemstone.Init(_heroInfo, _equipInfo.definition.part, _equipInfo);
            }
            else
            {
                _grid.transform.Find("GemstoneEquip").gameObject.SetActive(false);
                _grid.cellWidth = 410;
            }


            // The artifact enhance area always starts hidden on Init; only OnArtifactEnhanceClick
            // opens it.
            var tempArtifact = _grid.transform.Find("ArtifactEnhance");
            if (tempArtifact != null)
            {
                tempArtifact.gameObject.SetActive(false);
            }

            // Reposition must come after the cell width and child visibility changes, otherwise
            // the layout uses the old sizes.
            _grid.Reposition();
        }

        /// <summary>
        /// Adds a HotfixItem only when tf has none, initialises it by the group's type name and
        /// assigns the item prefab from the PrefabMount once; later calls return the existing
        /// panel, and the as cast yields null if that panel is of another type.
        /// </summary>
        static Dalnoro.Module.EquipSwitchGemstoneGroup GetGemstone(Transform tf, Dalnoro.Mount.PrefabMount mount)
        {
            var hotfixItem = tf.GetComponent<Dalnoro.Module.HotfixItem>();
            if (hotfixItem == null)
            {
                hotfixItem = tf.AddComponent<Dalnoro.Module.HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(Dalnoro.Module.EquipSwitchGemstoneGroup).Name);
                (hotfixItem.panel as Dalnoro.Module.EquipSwitchGemstoneGroup).EquipSwitchGemstoneItem = mount.GetGameObject("EquipSwitchGemstoneItem");
            }
            return hotfixItem.panel as Dalnoro.Module.EquipSwitchGemstoneGroup;
        }

        /// <summary>
        /// Hides the inscription and enhance buttons and fills the two data holders before calling
        /// __Hotfix_RefreshPutGroup, so that call works from the prepared data; ShowWearingEquip
        /// can switch the buttons back on.
        /// </summary>
        [wxb.ReplaceFunction]
        public static void RefreshPutGroup(Dalnoro.Module.EquipSwitchPanel panel)
        {
            var artifactInscription = panel.transform.Find("Grid/OtherEquip/ButtonGrid/InscriptionButton");
            if (artifactInscription != null)
            {
                artifactInscription.gameObject.SetActive(false);
            }


            var artifactUp = panel.transform.Find("Grid/OtherEquip/ArtifactEnhanceButton");
            if (artifactUp != null)
            {
                artifactUp.gameObject.SetActive(false);
            }



            var _wearEquipInfoGroup = ClassPrivateTool.GetPrivateField(panel, "_wearEquipInfoGroup") as Dalnoro.Module.EquipSwitchInfoGroup;
            var _otherEquipInfoGroup = ClassPrivateTool.GetPrivateField(panel, "_otherEquipInfoGroup") as Dalnoro.Module.EquipSwitchInfoGroup;
            var _equipInfo = ClassPrivateTool.GetPrivateField(panel, "_equipInfo") as Dalnoro.App.Property.EquipInfo;
            var _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as Dalnoro.App.Property.HeroInfo;
            var _otherEquipInfo = ClassPrivateTool.GetPrivateField(panel, "_otherEquipInfo") as Dalnoro.App.Property.EquipInfo;


            // The holder named other lives on _wearEquipInfoGroup and the one named wear on
            // _otherEquipInfoGroup; both are cleared on every call so data from a previous item
            // does not remain when no case below sets it.
            var otherHotfixItem = _wearEquipInfoGroup.gameObject.GetOrAddHComponent<Module.HotfixItem>();
            if (otherHotfixItem.panel == null)
            {
                otherHotfixItem.InitWithHotfixName(typeof(Dalnoro.Module.UIObjectData).Name);
            }
            var other = otherHotfixItem.panel as Dalnoro.Module.UIObjectData;
            other.Clear();
            var wearHotfixItem = _otherEquipInfoGroup.gameObject.GetOrAddHComponent<Module.HotfixItem>();
            if (wearHotfixItem.panel == null)
            {
                wearHotfixItem.InitWithHotfixName(typeof(Dalnoro.Module.UIObjectData).Name);
            }
            var wear = wearHotfixItem.panel as Dalnoro.Module.UIObjectData;
            wear.Clear();


            // Only artifact-part equipment with inscription info is stored, with the hero's camp
            // in num1. No _equipInfo: wear gets the other equipment. Both present: wear gets the
            // other equipment and other gets the current one. Only _equipInfo: wear gets the
            // current one. With no hero both holders stay empty.
            if (_heroInfo != null)
            {
                if (_equipInfo == null)
                {
                    if (_otherEquipInfo != null && _otherEquipInfo.definition.part == (int)HotEquipPart.ARTIFACT_PART && HotEquipInfoUtil.GetEquipInscriptionInfo(_otherEquipInfo) != null)
                    {
                        wear.data1 = _otherEquipInfo;
                        wear.num1 = _heroInfo.definition.camp;
                    }
                }
                else
                {
                    if (_otherEquipInfo != null)
                    {
                        if (_otherEquipInfo != null && _otherEquipInfo.definition.part == (int)HotEquipPart.ARTIFACT_PART && HotEquipInfoUtil.GetEquipInscriptionInfo(_otherEquipInfo) != null)
                        {
                            wear.data1 = _otherEquipInfo;
                            wear.num1 = _heroInfo.definition.camp;
                        }

                        if (_equipInfo != null && _equipInfo.definition.part == (int)HotEquipPart.ARTIFACT_PART && HotEquipInfoUtil.GetEquipInscriptionInfo(_equipInfo) != null)
                        {
                            other.data1 = _equipInfo;
                            other.num1 = _heroInfo.definition.camp;
                        }
                    }
                    else
                    {
                        if (_equipInfo != null && _equipInfo.definition.part == (int)HotEquipPart.ARTIFACT_PART && HotEquipInfoUtil.GetEquipInscriptionInfo(_equipInfo) != null)
                        {
                            wear.data1 = _equipInfo;
                            wear.num1 = _heroInfo.definition.camp;
                        }
                    }
                }

            }



            // Called last, so the panel's own refresh sees the holders already filled or cleared
            // above.
            __Hotfix_RefreshPutGroup.Invoke(panel);
        }
        [wxb.ReplaceFunction]
        public static void ShowWearingEquip(Dalnoro.Module.EquipSwitchPanel panel)
        {
            // The panel's own ShowWearingEquip runs first and the code below overrides the
            // visibility it set.
            __Hotfix_ShowWearingEquip.Invoke(panel);

            var _equipInfo = ClassPrivateTool.GetPrivateField(panel, "_equipInfo") as Dalnoro.App.Property.EquipInfo;
            var _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as Dalnoro.App.Property.HeroInfo;


            // The change button and index label start hidden; only the branches below switch them
            // back on.
            panel.transform.Find("Grid/OtherEquip/ChangeButton").gameObject.SetActive(false);
            var _wearLabel = panel.transform.Find("Grid/OtherEquip/ButtonGrid/IndexLabel").GetComponent<UILabel>();
            _wearLabel.gameObject.SetActive(false);

            if (_equipInfo != null && _heroInfo != null)
            {
                // For an inactive hero the up and put buttons are hidden. Magic and artifact parts
                // keep the wear button when FairArena is "1"; every other case hides it and shows
                // the label with a localized text instead.
                if (!_heroInfo.isActive)
                {
                    panel.transform.Find("Grid/OtherEquip/ChangeButton").gameObject.SetActive(false);
                    var _upButton = ClassPrivateTool.GetPrivateField(panel, "_upButton") as GameObject;
                    var _wearBtn = ClassPrivateTool.GetPrivateField(panel, "_wearBtn") as GameObject;
                    var _putButton = ClassPrivateTool.GetPrivateField(panel, "_putButton") as GameObject;

                    _upButton.SetActive(false);
                    _putButton.SetActive(false);

                    if (_equipInfo.definition.part == (int)HotEquipPart.MAGIC_PART)
                    {
                        string passHotData;
                        if (_heroInfo.passHotData.TryGetValue("FairArena", out passHotData) && passHotData == "1")
                        {
                            (ClassPrivateTool.GetPrivateField(panel, "_wearLabel") as UILabel).text = Dalnoro.Defined.LangDefined.GetText("替换");

                            _wearLabel.gameObject.SetActive(false);
                        }
                        else
                        {
                            _wearBtn.SetActive(false);
                            _wearLabel.gameObject.SetActive(true);
                            _wearLabel.text = Dalnoro.Defined.LangDefined.GetText("无法操作");
                        }
                    }
                    else if (_equipInfo.definition.part == (int)HotEquipPart.ARTIFACT_PART)
                    {
                        string passHotData;
                        if (_heroInfo.passHotData.TryGetValue("FairArena", out passHotData) && passHotData == "1")
                        {
                            _wearLabel.gameObject.SetActive(false);
                        }
                        else
                        {
                            _wearBtn.SetActive(false);
                            _wearLabel.gameObject.SetActive(true);
                            _wearLabel.text = Dalnoro.Defined.LangDefined.GetText("无法操作");
                        }
                    }
                    else
                    {
                        _wearBtn.SetActive(false);
                        _wearLabel.gameObject.SetActive(true);
                        _wearLabel.text = Dalnoro.Defined.LangDefined.GetText("无法操作");

                    }
                }
                else
                {
                    // For an active hero with a magic part the change button is shown and
                    // MagicIndex from magicInfo's pass data defaults to 1. Any other index hides
                    // the up and wear buttons and the label shows a localized text formatted with
                    // index minus one; for example MagicIndex "3" formats with 2.
                    if (_equipInfo.definition.part == (int)HotEquipPart.MAGIC_PART)
                    {
                        panel.transform.Find("Grid/OtherEquip/ChangeButton").gameObject.SetActive(true);
                        var leftMagicIndex = 1;

                        string indexStr;
                        if (_heroInfo.magicInfo != null && _heroInfo.magicInfo.passHotData.TryGetValue("MagicIndex", out indexStr))
                        {
                            leftMagicIndex = indexStr.ToInt32();
                        }

                        if (leftMagicIndex != 1)
                        {
                            var _upButton = ClassPrivateTool.GetPrivateField(panel, "_upButton") as GameObject;
                            var _wearBtn = ClassPrivateTool.GetPrivateField(panel, "_wearBtn") as GameObject;
                            _upButton.SetActive(false);
                            _wearBtn.SetActive(false);
                            _wearLabel.gameObject.SetActive(true);
                            _wearLabel.text = string.Format(Dalnoro.Defined.LangDefined.GetText("备用方案{0}"), leftMagicIndex - 1);
                        }
                    }
                    else if (_equipInfo.definition.part == (int)HotEquipPart.ARTIFACT_PART)
                    {
                        // The inscription and enhance buttons appear only for an artifact with
                        // artifactGrowId 0 that is in the hero's equipTotalList and has at least
                        // one ArtifactEnhanceDefined entry for its equipId.
                        if (_equipInfo.definition.artifactGrowId == 0 && _heroInfo.equipTotalList.Contains(_equipInfo))
                        {
                            var tempList = Dalnoro.Defined.ArtifactEnhanceDefined.GetInstance().GetDefList(_equipInfo.equipId);
                            if (tempList != null && tempList.Count > 0)
                            {
                                var artifactInscription = panel.transform.Find("Grid/OtherEquip/ButtonGrid/InscriptionButton");
                                if (artifactInscription != null)
                                {
                                    artifactInscription.gameObject.SetActive(true);
                                }

                                var artifactUp = panel.transform.Find("Grid/OtherEquip/ArtifactEnhanceButton");
                                if (artifactUp != null)
                                {
                                    artifactUp.gameObject.SetActive(true);
                                }
                            }
                        }
                    }
                }

            }


            (ClassPrivateTool.GetPrivateField(panel, "_buttonGrid") as UIGrid).Reposition();
        }

        [wxb.ReplaceFunction]
        public static void OnEnable(Dalnoro.Module.EquipSwitchPanel panel)
        {
            // _panel is set before __Hotfix_OnEnable runs, so handlers fired during or after that
            // call already find the panel.
            _panel = panel;

            __Hotfix_OnEnable.Invoke(panel);

            // Every subscription here has a matching removal in OnDisable; if enable ran twice
            // without a disable in between, each handler would be attached twice and fire twice.
            UIEventListener.Get(panel.transform.Find("Grid/OtherEquip/ChangeButton").gameObject).onClick += OnChangeClick;

            Dalnoro.App.Property.HotfixEquipManager.OnMagicLibSelect += OnMagicLibSelect; ;
            Dalnoro.App.FairArena.FairArenaManager.OnHeroEquipChange += OnHeroEquipChange;
            Dalnoro.App.FairArena.FairArenaManager.OnHeroGemsStoneChange += OnFairGemstoneChange;
            Dalnoro.App.Property.GemstoneManager.OnPutGemstone += OnPutGemstone;
            Dalnoro.App.Property.GemstoneManager.OnUpGemstone += OnUpGemstone;
            Dalnoro.App.Property.GemstoneManager.OnWearGemstone += OnWearGemstone;

            // The inscription and enhance buttons are looked up by path and may be absent from the
            // prefab, so they are wired only when found.
            var artifactInscription = panel.transform.Find("Grid/OtherEquip/ButtonGrid/InscriptionButton");
            if (artifactInscription != null)
            {
                UIEventListener.Get(artifactInscription.gameObject).onClick += OnInscriptionClick;
            }

            var artifactUp = panel.transform.Find("Grid/OtherEquip/ArtifactEnhanceButton");
            if (artifactUp != null)
            {
                UIEventListener.Get(artifactUp.gameObject).onClick += OnArtifactEnhanceClick;
            }

        }
        [wxb.ReplaceFunction]
        public static void OnDisable(Dalnoro.Module.EquipSwitchPanel panel)
        {
            // Removes exactly the handlers added in OnEnable and then clears _panel, so manager
            // events raised while the panel is closed find null and do nothing.
            __Hotfix_OnDisable.Invoke(panel);
            UIEventListener.Get(panel.transform.Find("Grid/OtherEquip/ChangeButton").gameObject).onClick -= OnChangeClick;

            Dalnoro.App.Property.HotfixEquipManager.OnMagicLibSelect -= OnMagicLibSelect; ;
            Dalnoro.App.FairArena.FairArenaManager.OnHeroEquipChange -= OnHeroEquipChange;
            Dalnoro.App.FairArena.FairArenaManager.OnHeroGemsStoneChange -= OnFairGemstoneChange;
            Dalnoro.App.Property.GemstoneManager.OnPutGemstone -= OnPutGemstone;
            Dalnoro.App.Property.GemstoneManager.OnUpGemstone -= OnUpGemstone;
            Dalnoro.App.Property.GemstoneManager.OnWearGemstone -= OnWearGemstone;

            _panel = null;

            var artifactInscription = panel.transform.Find("Grid/OtherEquip/ButtonGrid/InscriptionButton");
            if (artifactInscription != null)
            {
                UIEventListener.Get(artifactInscription.gameObject).onClick -= OnInscriptionClick;
            }

            var artifactUp = panel.transform.Find("Grid/OtherEquip/ArtifactEnhanceButton");
            if (artifactUp != null)
            {
                UIEventListener.Get(artifactUp.gameObject).onClick -= OnArtifactEnhanceClick;
            }
        }

        /// <summary>
        /// Toggles the ArtifactEnhance area: an open area is closed, and a closed one opens only
        /// when the panel has _equipInfo, re-initialising the group each time it opens; the grid is
        /// repositioned in either case so the layout follows.
        /// </summary>
        static void OnArtifactEnhanceClick(GameObject go)
        {
            if (_panel != null && _panel.gameObject.activeSelf)
            {
                var _grid = ClassPrivateTool.GetPrivateField(_panel, "_grid") as UIGrid;
                var tf = _grid.transform.Find("ArtifactEnhance");
                if (tf != null)
                {
                    if (tf.gameObject.activeSelf)
                    {
                        tf.gameObject.SetActive(false);
                    }
                    else
                    {
                        var _equipInfo = ClassPrivateTool.GetPrivateField(_panel, "_equipInfo") as Dalnoro.App.Property.EquipInfo;
                        if (_equipInfo != null)
                        {
                            tf.gameObject.SetActive(true);
                            var group = GetArtifactEnhance(tf);
                            group.Init(_equipInfo);
                        }
                    }
                    _grid.Reposition();
                }

            }
        }
        /// <summary>
        /// Same pattern as GetGemstone but without a prefab assignment: a HotfixItem is created
        /// once per transform and reused afterwards.
        /// </summary>
        static Dalnoro.Module.EquipSwitchArtifactEnhanceGroup GetArtifactEnhance(Transform tf)
        {
            var hotfixItem = tf.GetComponent<Dalnoro.Module.HotfixItem>();
            if (hotfixItem == null)
            {
                hotfixItem = tf.AddComponent<Dalnoro.Module.HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(Dalnoro.Module.EquipSwitchArtifactEnhanceGroup).Name);
            }
            return hotfixItem.panel as Dalnoro.Module.EquipSwitchArtifactEnhanceGroup;
        }
        /// <summary>
        /// Works only for an active hero; this panel is hidden before ArtifactInscriptionPanel is
        /// shown with the equipment and hero.
        /// </summary>
        static void OnInscriptionClick(GameObject go)
        {
            if (_panel != null && _panel.gameObject.activeSelf)
            {


                var _panelEquipInfo = ClassPrivateTool.GetPrivateField(_panel, "_equipInfo") as Dalnoro.App.Property.EquipInfo;
                var _heroInfo = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as Dalnoro.App.Property.HeroInfo;
                if (_panelEquipInfo != null && _heroInfo != null && _heroInfo.isActive)
                {
                    Dalnoro.App.UI.UIManager.HideModule("EquipSwitchPanel", true);
                    Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.ArtifactInscriptionPanel, _panelEquipInfo, _heroInfo);
                }
            }
        }
        /// <summary>
        /// The three gemstone events and the FairArena gemstone event all ignore their arguments
        /// and go through RefreshGem.
        /// </summary>
        static void OnWearGemstone(Dalnoro.App.Property.HeroInfo obj)
        {
            RefreshGem();
        }

        static void OnUpGemstone(uint arg1, uint arg2)
        {
            RefreshGem();
        }

        static void OnPutGemstone(Dalnoro.App.Property.HeroInfo obj)
        {
            RefreshGem();
        }

        static void RefreshGem()
        {
            // Refreshes only when an item is open and the other-equipment group is visible,
            // calling its private RefreshUI by name; a hidden group is left as it is.
            if (_panel != null && (ClassPrivateTool.GetPrivateField(_panel, "_equipInfo") as Dalnoro.App.Property.EquipInfo) != null)
            {
                var otherTable = ClassPrivateTool.GetPrivateField(_panel, "_otherEquipInfoGroup") as Dalnoro.Module.EquipSwitchInfoGroup;
                if (otherTable.gameObject.activeSelf)
                {
                    ClassPrivateTool.CallPrivateMethod(otherTable, "RefreshUI");
                }
            }
        }
        static void OnFairGemstoneChange()
        {
            RefreshGem();
        }
        static void OnHeroEquipChange()
        {
            // Closes the module named in _uiName when that value is non-empty, then closes this
            // panel, so both close together when FairArena reports an equipment change.
            if (_panel != null)
            {
                var _uiName = ClassPrivateTool.GetPrivateField(_panel as Module.EquipSwitchPanel, "_uiName");
                if (_uiName != null && !string.IsNullOrEmpty(_uiName.ToString()))
                {
                    Dalnoro.App.UI.UIManager.HideModule(_uiName.ToString(), true);
                }
                Dalnoro.App.UI.UIManager.HideModule("EquipSwitchPanel", true);
            }
        }
        /// <summary>
        /// The selected id is ignored; the panel re-runs RefreshPutGroup by name so the holders and
        /// buttons reflect the new selection.
        /// </summary>
        static void OnMagicLibSelect(uint obj)
        {
            if (_panel == null)
            {
                return;
            }

            ClassPrivateTool.CallPrivateMethod(_panel, "RefreshPutGroup");
        }
        static void OnChangeClick(GameObject go)
        {
            if (_panel == null)
            {
                return;
            }
            var _equipInfo = ClassPrivateTool.GetPrivateField(_panel, "_equipInfo") as Dalnoro.App.Property.EquipInfo;
            var _heroInfo = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as Dalnoro.App.Property.HeroInfo;
            // Only part 5 opens MagicLibPanel, with the hero and false as arguments; other parts
            // ignore the click.
            if (_equipInfo != null && _heroInfo != null && _equipInfo.definition.part == 5)
            {
                Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.MagicLibPanel, _heroInfo, false);
            }
        }
        /// <summary>
        /// For an inactive hero only a FairArena value of "1" acts, and the method returns
        /// afterwards either way. With comparison equipment it calls FairArenaManager.SetHeroEquip,
        /// passing magicAttrId for a MagicInfo and 0 otherwise; without it, EquipSelectPanel opens
        /// for the current part and this panel closes.
        /// </summary>
        [wxb.ReplaceFunction]
        static void OnWearClick(Module.EquipSwitchPanel panel, GameObject go)
        {
            var _equipInfo = ClassPrivateTool.GetPrivateField(panel, "_equipInfo") as Dalnoro.App.Property.EquipInfo;
            var _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as Dalnoro.App.Property.HeroInfo;
            var _otherEquipInfo = ClassPrivateTool.GetPrivateField(panel, "_otherEquipInfo") as Dalnoro.App.Property.EquipInfo;



            if (!_heroInfo.isActive)
            {
                string passFairData;
                bool isFair = false;
                if (_heroInfo.passHotData.TryGetValue("FairArena", out passFairData) && passFairData == "1")
                {
                    isFair = true;
                }
                if (isFair)
                {
                    if (_otherEquipInfo != null)
                    {
                        if (_otherEquipInfo is MagicInfo)
                        {
                            Dalnoro.App.FairArena.FairArenaManager.SetHeroEquip(_heroInfo, _otherEquipInfo.definition.type, _otherEquipInfo.equipId, (_otherEquipInfo as MagicInfo).magicAttrId, _equipInfo);
                        }
                        else
                        {
                            Dalnoro.App.FairArena.FairArenaManager.SetHeroEquip(_heroInfo, _otherEquipInfo.definition.type, _otherEquipInfo.equipId, 0, _equipInfo);
                        }
                    }
                    else
                    {
                        if (_equipInfo != null)
                        {
                            if (_equipInfo.definition != null)
                            {
                                Dalnoro.App.UI.UIManager.ShowModule("EquipSelectPanel", _equipInfo.definition.part, _heroInfo, _equipInfo);
                                Dalnoro.App.UI.UIManager.HideModule("EquipSwitchPanel", true);

                            }
                            else
                            {
                                // Equipment without a definition cannot supply a part for
                                // EquipSelectPanel, so it is logged with its equipId and nothing
                                // opens.
                                Debug.LogError("HeroManager Wearing Equip Not Def Id " + _equipInfo.equipId);
                            }
                        }
                    }
                }
                return;
            }



            // For an active hero, comparison equipment of part 5 opens HeroMagicUpPanel when
            // magicInfo exists, and other comparison equipment is sent as a wear request. With no
            // comparison, the current part 5 opens HeroMagicUpPanel and other parts open
            // EquipSelectPanel; both close this panel.
            if (_heroInfo != null)
            {
                if (_otherEquipInfo != null)
                {
                    if (_otherEquipInfo.definition.part == 5)
                    {
                        if (_heroInfo.magicInfo != null)
                        {
                            Dalnoro.App.UI.UIManager.ShowModule("HeroMagicUpPanel", false, _heroInfo);
                            Dalnoro.App.UI.UIManager.HideModule("EquipSwitchPanel", true);
                        }
                    }
                    else
                    {
                        if (_otherEquipInfo.definition.part == (int)HotEquipPart.ARTIFACT_PART)
                        {
                            // Artifacts are requested by passing the equipment object with a null
                            // id list, while other parts pass a one-element list holding the
                            // equipId.
                            Dalnoro.App.HotfixHeroManager.HotfixReqEquipWear(_heroInfo, _otherEquipInfo, null);
                        }
                        else
                        {
                            Dalnoro.App.HotfixHeroManager.HotfixReqEquipWear(_heroInfo, null, new List<uint>() { _otherEquipInfo.equipId });
                        }

                    }

                }
                else
                {
                    if (_equipInfo != null)
                    {
                        if (_equipInfo.definition != null)
                        {
                            if (_equipInfo.definition.part == 5)
                            {
                                if (_heroInfo.magicInfo != null)
                                {
                                    Dalnoro.App.UI.UIManager.ShowModule("HeroMagicUpPanel", false, _heroInfo);
                                    Dalnoro.App.UI.UIManager.HideModule("EquipSwitchPanel", true);
                                }
                            }
                            else
                            {
                                Dalnoro.App.UI.UIManager.ShowModule("EquipSelectPanel", _equipInfo.definition.part, _heroInfo, _equipInfo);
                                Dalnoro.App.UI.UIManager.HideModule("EquipSwitchPanel", true);
                            }
                        }
                        else
                        {
                            Debug.LogError("HeroManager Wearing Equip Not Def Id " + _equipInfo.equipId);
                        }
                    }
                }
                return;
            }


        }
    }
}

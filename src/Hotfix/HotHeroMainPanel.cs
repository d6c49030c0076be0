/*
 * Replaces selected methods of the hero main panel so that it can show two extra tab groups
 * (clothes and faeries), switch between a 3D model and a 2D drawing, preview other ranks of an
 * inactive hero, and play a fade before the rank-up result. Each method marked ReplaceFunction
 * receives the panel as its first argument. Most of them call the panel's own version through the
 * matching __Hotfix_ field and add logic before or after that call. Panel state is read and
 * written through ClassPrivateTool using private member names as strings, so those names must
 * match HeroMainPanel exactly. Static fields hold the single tracked panel, the preview loader and
 * the rank-up animation state, which Init, Awake and OnDisable set up and reset.
 */
namespace Dalnoro.Hotfix
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;
    using Dalnoro.App.Property;
    using Dalnoro.Defined;
    using wxb;

    /// <summary>
    /// Every member is static, so all state below is shared, and only one panel is tracked at a
    /// time: the last one passed to Init.
    /// </summary>
    [AutoInitAndRelease, ReplaceType(typeof(Dalnoro.Module.HeroMainPanel))]
    internal class HotHeroMainPanel
    {
        /// <summary>
        /// Raised at the very end of OnDisable, after listeners are removed and the preview is
        /// cleared; the null check lets it have no subscribers.
        /// </summary>
        public static Action OnHeroMainPanelClose;
        /// <summary>
        /// Each __Hotfix_ field is invoked from the replacement of the same name to run the panel's
        /// own version; where that call sits relative to the added code matters in each method.
        /// </summary>
        private static wxb.Hotfix __Hotfix_Awake;
        /// <summary>
        /// Created in Awake only when a ShowTexture child exists; while it stays null, RefreshModel
        /// always takes the 3D model branch and the show button logic still relies on ShowDrawId.
        /// </summary>
        private static Dalnoro.App.UI.PreviewLoad _showTex;
        /// <summary>
        /// Assigned in Init and read by every click and event handler, which all return early while
        /// it is null.
        /// </summary>
        private static Dalnoro.Module.HeroMainPanel _panel;
        /// <summary>
        /// Built in Awake from child objects of the info panel and switched on by
        /// OnSelectIndexChanged and HeroChange.
        /// </summary>
        private static Dalnoro.Module.HeroClothesGroup _clothesGroup;
        private static Dalnoro.Module.HeroFaeriesGroup _faeriesGroup;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnHeroSwitch;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_HeroManager_OnHeroSkinChanged;
        private static wxb.Hotfix __Hotfix_TryShowAnimator;
        private static wxb.Hotfix __Hotfix_RefreshModel;
        private static wxb.Hotfix __Hotfix_OnLoadComplete;
        private static wxb.Hotfix __Hotfix_OnSelectIndexChanged;
        private static wxb.Hotfix __Hotfix_InitPanel;
        private static wxb.Hotfix __Hotfix_HeroChange;
        private static wxb.Hotfix __Hotfix_OnReviewClick;
        private static wxb.Hotfix __Hotfix_OnClickArchives;

        [ReplaceFunction]
        public static void Awake(Dalnoro.Module.HeroMainPanel source)
        {
            // The panel's own Awake runs first; everything after it reads the panel's private
            // fields by name.
            __Hotfix_Awake.Invoke(source);
            Dalnoro.Mount.PrefabMount mount = ClassPrivateTool.GetPrivateField(source, "_prefabMount") as Dalnoro.Mount.PrefabMount;
            Transform tra = (ClassPrivateTool.GetPrivateField(source, "_infoPanel") as UIPanel).transform;
            // Attaches a HotfixItem to the existing HeroClothesGroup child, initialises it with
            // the group type's name and casts the resulting panel; itemObject is assigned before
            // AwakeList so the list has its item template when it is built.
            _clothesGroup = tra.Find("HeroClothesGroup").AddComponent<Dalnoro.Module.HotfixItem>().InitWithHotfixName(typeof(Dalnoro.Module.HeroClothesGroup).Name).panel as Dalnoro.Module.HeroClothesGroup;
            _clothesGroup.itemObject = mount.GetGameObject("HeroClothesGroupItem");
            _clothesGroup.AwakeList();

            // Same setup for the faeries group, which receives its item template but has no
            // AwakeList call here.
            _faeriesGroup = tra.Find("HeroFaeriesGroup").AddComponent<Dalnoro.Module.HotfixItem>().InitWithHotfixName(typeof(Dalnoro.Module.HeroFaeriesGroup).Name).panel as Dalnoro.Module.HeroFaeriesGroup;
            _faeriesGroup.HeroFaeriesGroupItem = mount.GetGameObject("HeroFaeriesGroupItem");

            HotUIModelView.SetShowSkin(ClassPrivateTool.GetPrivateField(source, "_showModel") as UIModelView, true);
            // The order bump is applied only when the equip group carries a UIPanel; otherwise it
            // is left untouched.
            UIPanel panel = (ClassPrivateTool.GetPrivateField(source, "_eqripGroup") as Dalnoro.Module.HeroEquipGroup).GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.addOrder = 4;
            }
            // The ShowTexture child is optional; without it _showTex keeps whatever value it
            // already had.
            Transform showTraParent = source.transform.Find("ShowTexture");
            if (showTraParent != null)
            {
                _showTex = showTraParent.AddComponent<Dalnoro.App.UI.PreviewLoad>();
            }
        }

        [ReplaceFunction]
        public static void Init(Dalnoro.Module.HeroMainPanel source, object obj = null, bool isResume = false)
        {
            // The panel's Init runs first, and _panel is captured only afterwards, so handlers
            // ignore events until the panel has been initialised once.
            __Hotfix_Init.Invoke(source, obj, isResume);
            _panel = source;
            UISprite proSprite = ClassPrivateTool.GetPrivateField(source, "_proSprite") as UISprite;
            // The profession sprite read here must exist, since its gameObject is dereferenced
            // without a null check.
            Dalnoro.App.UI.TipsManager.RegisterClick(Dalnoro.Enums.HotfixUITipsSkinType.ProfessionDesTipsSkin, proSprite.gameObject, 5, null);

            // 刷新英雄成就红点
            RefreshHeroAchiRedPoint(source);
        }

        [ReplaceFunction]
        private static void OnHeroSwitch(Dalnoro.Module.HeroMainPanel panel)
        {
            // The wrapped switch runs first so the red point below is computed for the hero that
            // is now shown.
            __Hotfix_OnHeroSwitch.Invoke(panel);
            // 刷新英雄成就红点
            RefreshHeroAchiRedPoint(panel);

            Dalnoro.App.Sound.SoundManager.StopIntroduceAudio();
        }

        /// <summary>
        /// Recomputes the archives-button dot. If the node, the hero or its definition is missing,
        /// nothing changes and the dot keeps its last state. Otherwise the dot is first hidden and
        /// shown again only for the player's own hero whose definition has a nonzero awardId, that
        /// has been active at its current rank, and whose award is not yet at its client limit.
        /// </summary>
        private static void RefreshHeroAchiRedPoint(Dalnoro.Module.HeroMainPanel panel)
        {
            Transform tra = panel.transform.Find("InfoPanel/ButtonGroup/ArchivesButton/NotifyRoundTip");
            HeroInfo heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;
            if (tra != null && heroInfo != null && heroInfo.definition != null)
            {
                tra.gameObject.SetActive(false);

                if (!IsOtherHero(heroInfo))
                {
                    if (heroInfo.definition.awardId != 0 &&
                        Dalnoro.App.Property.HeroManager.IsEverActive(heroInfo.unitId, heroInfo.rank) &&
                        !Dalnoro.App.Award.AwardManager.IsToLimitClient(heroInfo.definition.awardId))
                    {
                        tra.gameObject.SetActive(true);
                    }
                }
            }
        }

        [ReplaceFunction]
        private static void OnEnable(Dalnoro.Module.HeroMainPanel source)
        {
            // Every subscription made here has a matching removal in OnDisable; without it,
            // handlers would pile up and fire several times after repeated enable cycles.
            __Hotfix_OnEnable.Invoke(source);
            // The event name is a plain string and must match the one passed to
            // RemoveEventListener.
            Dalnoro.Utils.HotfixEventUtil.AddEventListener("HeroReqAwardEvent", HeroReqAwardEvent);
            UIEventListener.Get(source.transform.Find("InfoPanel/HeroTitle/LeftButton").gameObject).onClick += ClickLeft;
            UIEventListener.Get(source.transform.Find("InfoPanel/HeroTitle/RightButton").gameObject).onClick += ClickRight;

            // The name and show buttons are optional children, so they are only wired when found;
            // the left and right buttons are required and looked up without checks.
            Transform nameBtnTra = source.transform.Find("InfoPanel/HeroTitle/SetNameBtn");
            if (nameBtnTra != null)
            {
                UIEventListener.Get(nameBtnTra).onClick += OnSetNameClick;
            }
            Dalnoro.App.Property.HeroManager.OnHeroNameChanged += OnHeroNameChanged;

            Dalnoro.Module.HeroClothesGroup.OnHeroSkinChanged += OnIllustratedSkinChanged;
            Dalnoro.App.NewSkinManager.OnHideSkin += OnHideSkin;
            Dalnoro.App.NewSkinManager.OnNewSkinOnlyShow += OnNewSkinOnlyShow;

            Transform showBtnTra = source.transform.Find("InfoPanel/ShowButton");
            if (showBtnTra != null)
            {
                UIEventListener.Get(showBtnTra.gameObject).onClick += OnShowClick;
            }
        }

        [ReplaceFunction]
        private static void OnDisable(Dalnoro.Module.HeroMainPanel source)
        {
            __Hotfix_OnDisable.Invoke(source);
            // Stopping the rank-up coroutine first keeps it from moving or fading the model after
            // the panel closes.
            if (_rankCoroutine != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(_rankCoroutine);
                _rankCoroutine = null;
            }

            var showModelTemp = ClassPrivateTool.GetPrivateField(_panel, "_showModel") as UIModelView;
            // Restores z to 0 and alpha to 1, which the rank-up coroutine may have left at 100000
            // or partly faded if it was stopped midway.
            SetInitModel(showModelTemp);

            Transform rankModelEffect = showModelTemp.transform.Find("RankModelEffect");
            if (rankModelEffect != null)
            {
                rankModelEffect.gameObject.SetActive(false);
            }
            Dalnoro.Utils.HotfixEventUtil.RemoveEventListener("HeroReqAwardEvent", HeroReqAwardEvent);
            UIEventListener.Get(source.transform.Find("InfoPanel/HeroTitle/LeftButton").gameObject).onClick -= ClickLeft;
            UIEventListener.Get(source.transform.Find("InfoPanel/HeroTitle/RightButton").gameObject).onClick -= ClickRight;

            Transform nameBtnTra = source.transform.Find("InfoPanel/HeroTitle/SetNameBtn");
            if (nameBtnTra != null)
            {
                UIEventListener.Get(nameBtnTra).onClick -= OnSetNameClick;
            }
            Dalnoro.App.Property.HeroManager.OnHeroNameChanged -= OnHeroNameChanged;

            Dalnoro.Module.HeroClothesGroup.OnHeroSkinChanged -= OnIllustratedSkinChanged;
            Dalnoro.App.NewSkinManager.OnHideSkin -= OnHideSkin;
            Dalnoro.App.NewSkinManager.OnNewSkinOnlyShow -= OnNewSkinOnlyShow;

            Transform showBtnTra = source.transform.Find("InfoPanel/ShowButton");
            if (showBtnTra != null)
            {
                UIEventListener.Get(showBtnTra.gameObject).onClick -= OnShowClick;
            }

            // Unhooks the load callback before clearing, so a load that finishes later does not
            // resize the hidden texture.
            if (_showTex != null)
            {
                _showTex.onComplete -= onComplete;
                _showTex.Clear();
            }
            // Cleared so the first hero shown on the next opening is not compared with one from
            // this session in ShowHeroInfo.
            _lastInfo = null;

            if (OnHeroMainPanelClose != null)
            {
                OnHeroMainPanelClose();
            }
        }

        /// <summary>
        /// Toggles between the model and the drawing for the player's own hero. For an active hero
        /// the new state is sent to HeroManager as 0 when isShowTex is currently true and 1 when it
        /// is false, and nothing is refreshed here. For an inactive hero the flag is flipped
        /// locally and the model refreshed at once.
        /// </summary>
        private static void OnShowClick(GameObject go)
        {
            if (_panel == null)
            {
                return;
            }
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as HeroInfo;
            if (_heroInfo != null && !IsOtherHero(_heroInfo))
            {
                if (_heroInfo.isActive)
                {
                    Dalnoro.App.Property.HeroManager.ReqHeroShowTex(_heroInfo.uid, _heroInfo.isShowTex ? (uint)0 : (uint)1);
                }
                else
                {
                    _heroInfo.isShowTex = !_heroInfo.isShowTex;
                    RefreshModel(_panel);
                }
            }
        }

        /// <summary>
        /// The skin handlers below ignore their argument and redraw the current hero whenever any
        /// skin is shown, hidden or changed.
        /// </summary>
        private static void OnNewSkinOnlyShow(uint obj)
        {
            if (_panel == null)
            {
                return;
            }
            RefreshModel(_panel);
        }

        private static void OnHideSkin(uint obj)
        {
            if (_panel == null)
            {
                return;
            }
            RefreshModel(_panel);
        }

        private static void OnIllustratedSkinChanged()
        {
            if (_panel == null)
            {
                return;
            }
            RefreshModel(_panel);
        }

        /// <summary>
        /// Updates the title only when the renamed object is the very instance shown, compared by
        /// reference.
        /// </summary>
        private static void OnHeroNameChanged(HeroInfo info)
        {
            if (_panel == null)
            {
                return;
            }
            HeroInfo hi = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as HeroInfo;
            if (hi != null && info != null && info == hi)
            {
                _panel.transform.Find("InfoPanel/HeroTitle/NameLabel").GetComponent<UILabel>().text = hi.name;
            }
        }

        /// <summary>
        /// Opens the naming panel with the current hero object as its argument.
        /// </summary>
        private static void OnSetNameClick(GameObject go)
        {
            if (_panel == null)
            {
                return;
            }
            HeroInfo hi = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as HeroInfo;
            if (hi != null)
            {
                Dalnoro.App.UI.UIManager.ShowModule("HeroNamePanel", hi);
            }
        }

        /// <summary>
        /// Expects the hero's unitId as a boxed uint; other payload types are ignored, and the dot
        /// is refreshed only when the id matches the hero on screen.
        /// </summary>
        private static void HeroReqAwardEvent(object o)
        {
            if (_panel == null)
            {
                return;
            }

            // The is-check already rejects null, so the null test adds no further case.
            if (o != null && o is uint)
            {
                HeroInfo heroInfo = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as HeroInfo;
                if (heroInfo == null)
                {
                    return;
                }
                if (heroInfo.unitId == (uint)o)
                {
                    RefreshHeroAchiRedPoint(_panel);
                }
            }
        }

        [ReplaceFunction]
        private static void HeroManager_OnHeroSkinChanged(Dalnoro.Module.HeroMainPanel panel, HeroInfo info, byte flag)
        {
            // With flag 2 the info is only stored for HotHeroRankGroup, and neither the effect nor
            // the wrapped handler is touched.
            if (flag == 2)
            {
                HotHeroRankGroup.rankSkinInfo = info;
            }
            else
            {
                // The rank effect is hidden before the wrapped handler swaps the skin, and any
                // running rank-up coroutine is stopped afterwards so it cannot reapply its fade to
                // the new model.
                Transform rankModelEffect = (ClassPrivateTool.GetPrivateField(_panel, "_showModel") as UIModelView).transform.Find("RankModelEffect");
                if (rankModelEffect != null)
                {
                    rankModelEffect.gameObject.SetActive(false);
                }

                __Hotfix_HeroManager_OnHeroSkinChanged.Invoke(panel, info, flag);

                if (_rankCoroutine != null)
                {
                    Qingame.Utils.Tick.StopCoroutineInvoke(_rankCoroutine);
                    _rankCoroutine = null;
                }
            }
        }

        [ReplaceFunction]
        private static void TryShowAnimator(Dalnoro.Module.HeroMainPanel panel)
        {
            // The wrapped animator logic runs only when a model unit is loaded, but the voice line
            // still plays when the definition has a nonzero roleSound.
            if ((ClassPrivateTool.GetPrivateField(panel, "_showModel") as UIModelView).unit != null)
            {
                __Hotfix_TryShowAnimator.Invoke(panel);
            }
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;
            if (_heroInfo != null && _heroInfo.definition.roleSound != 0)
            {
                ClassPrivateTool.CallPrivateMethod(panel, "ShowSound");
            }
        }

        /// <summary>
        /// Picks the drawing id to show, or 0 when there is none. An alternate harmoniousDrawId
        /// wins whenever it is nonzero and the hero has never been active at its rank. A skin with
        /// drawId 0, type 3 and chara equal to the hero falls back to the hero definition's ids.
        /// For example, such a skin on a hero whose definition has drawId 70 and harmoniousDrawId 0
        /// returns 70.
        /// </summary>
        private static uint ShowDrawId(HeroInfo _heroInfo)
        {
            SkinDefinition def = _heroInfo.skinDef;
            if (def != null)
            {
                if (def.harmoniousDrawId != 0 && !HeroManager.IsEverActive(_heroInfo.unitId, (uint)_heroInfo.rank))
                {
                    return def.harmoniousDrawId;
                }
                else if (def.drawId == 0 && def.type == 3 && def.chara == _heroInfo.unitId && _heroInfo.definition != null)
                {
                    if (_heroInfo.definition.harmoniousDrawId != 0 && !HeroManager.IsEverActive(_heroInfo.unitId, (uint)_heroInfo.rank))
                    {
                        return _heroInfo.definition.harmoniousDrawId;
                    }
                    else
                    {
                        return _heroInfo.definition.drawId;
                    }
                }
                // Also reached for a type 3 skin whose hero definition is null; that case returns
                // the skin's own drawId.
                return def.drawId;
            }
            else if (_heroInfo.definition != null)
            {
                if (_heroInfo.definition.harmoniousDrawId != 0 && !HeroManager.IsEverActive(_heroInfo.unitId, (uint)_heroInfo.rank))
                {
                    return _heroInfo.definition.harmoniousDrawId;
                }
                else
                {
                    return _heroInfo.definition.drawId;
                }
            }
            // No skin and no definition gives 0, which makes RefreshModel choose the 3D model.
            return 0;
        }

        [ReplaceFunction]
        private static void RefreshModel(Dalnoro.Module.HeroMainPanel panel)
        {
            HeroInfo heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;

            uint drawId = ShowDrawId(heroInfo);
            // The 3D model branch is taken when isShowTex is set, when there is no drawing id, or
            // when no preview loader exists; every other case shows the 2D drawing.
            if (heroInfo.isShowTex || drawId == 0 || _showTex == null)
            {
                Transform dizuo = panel.transform.Find("Dizuo");
                if (dizuo != null)
                {
                    dizuo.gameObject.SetActive(true);
                }
                var showModelTemp = ClassPrivateTool.GetPrivateField(panel, "_showModel") as UIModelView;
                // The model is reset before the wrapped refresh so a previous rank-up fade or
                // offset does not carry over.
                SetInitModel(showModelTemp);

                GameObject original = showModelTemp.unit;
                __Hotfix_RefreshModel.Invoke(panel);

                // When the wrapped refresh kept the same unit object, no new load will start, so
                // the existing unit is put back into Idle here.
                if (original == showModelTemp.unit)
                {
                    if (showModelTemp.unit != null)
                    {
                        (ClassPrivateTool.GetPrivateField(panel, "_heroUnit") as HeroGetUnit).Idle();
                    }
                }

                // Removes the callback and hides the drawing so only the model remains visible.
                if (_showTex != null)
                {
                    _showTex.onComplete -= onComplete;
                    _showTex.gameObject.SetActive(false);
                }

            }
            else
            {
                Transform dizuo = panel.transform.Find("Dizuo");
                if (dizuo != null)
                {
                    dizuo.gameObject.SetActive(false);
                }
                (ClassPrivateTool.GetPrivateField(panel, "_showModel") as UIModelView).Clear();

                _showTex.gameObject.SetActive(true);
                // Removing before adding keeps exactly one subscription however often this branch
                // runs.
                _showTex.onComplete -= onComplete;
                _showTex.onComplete += onComplete;
                _showTex.Init(Dalnoro.Enums.HotfixAssetChildPath.PreviewUnitDraw, drawId, null);

                // The skill flag is cleared because the 3D model was just cleared.
                ClassPrivateTool.SetPrivateField(panel, "_isSkillPaly", false);
            }

            // Runs on both branches so the show toggle tracks isShowTex, with a button-group
            // reposition.
            SetShowButton(panel, heroInfo, IsOtherHero(heroInfo), true);
        }

        /// <summary>
        /// Sizes the drawing widget to its loaded texture's own width and height, and only while
        /// the preview is still active, so a load that lands after switching back to the model is
        /// ignored.
        /// </summary>
        private static void onComplete(Dalnoro.App.UI.PreviewLoad obj)
        {
            if (_showTex != null && _showTex.gameObject.activeSelf && _showTex.tex.mainTexture != null)
            {
                _showTex.tex.width = _showTex.tex.mainTexture.width;
                _showTex.tex.height = _showTex.tex.mainTexture.height;
            }
        }

        /// <summary>
        /// Returns the model to z 0 and full alpha; any exception, such as a null view, is caught
        /// and the call then does nothing.
        /// </summary>
        private static void SetInitModel(UIModelView showModel)
        {
            try
            {
                Vector3 tempPos = showModel.transform.localPosition;
                tempPos.z = 0;
                showModel.transform.localPosition = tempPos;
                showModel.SetAlpha(1);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// State shared by HotfixShowHeroRankUp and its coroutine: the view being faded, the
        /// current alpha, the effect object and the running coroutine.
        /// </summary>
        private static UIModelView _showModel;
        private static float _showModelAlpha = 0;
        private static GameObject _rankModelEffecf;
        static Coroutine _rankCoroutine;

        /// <summary>
        /// Runs only while the panel exists and is active in the hierarchy. If the hero that ranked
        /// up is the one shown, and its loaded unit's name differs from modelId plus "(Clone)", the
        /// fade animation plays before the result panel. Otherwise the result panel opens at once.
        /// For example, with modelId 1001 and a unit named "1001(Clone)", there is no animation.
        /// </summary>
        public static void HotfixShowHeroRankUp(HeroInfo heroInfo)
        {
            if (_panel != null && _panel.gameObject.activeInHierarchy)
            {
                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as HeroInfo;
                if (heroInfo == _heroInfo)
                {
                    _showModel = ClassPrivateTool.GetPrivateField(_panel, "_showModel") as UIModelView;
                    if (_showModel.unit != null && _heroInfo.modelId + "(Clone)" != _showModel.unit.name)
                    {
                        _showModelAlpha = 1;
                        Transform rankModelEffect = _showModel.transform.Find("RankModelEffect");
                        if (rankModelEffect != null)
                        {
                            // When the lookup fails, the effect object from an earlier rank-up is
                            // kept and reused below.
                            _rankModelEffecf = rankModelEffect.gameObject;
                        }

                        if (_rankModelEffecf != null)
                        {
                            _rankModelEffecf.SetActive(true);
                        }

                        // A running fade is stopped before a new one starts, so two coroutines
                        // never step _showModelAlpha at once.
                        if (_rankCoroutine != null)
                        {
                            Qingame.Utils.Tick.StopCoroutineInvoke(_rankCoroutine);
                            _rankCoroutine = null;
                        }
                        _rankCoroutine = Qingame.Utils.Tick.StartCoroutineInvoke(HotfixHeroRankUp());
                        return;
                    }
                    else
                    {
                        Dalnoro.App.UI.UIManager.ShowModule("HeroRankUpResultPanel", heroInfo);
                    }
                }
                else
                {
                    Dalnoro.App.UI.UIManager.ShowModule("HeroRankUpResultPanel", heroInfo);
                }
            }
        }

        /// <summary>
        /// Fades the model from alpha 1 by deltaTime times 3 per step, with two frames per step,
        /// for at most 15 steps. At 20 fps each step removes 0.15, so alpha reaches -0.05 on step 7
        /// and the loop ends. At 60 fps each step removes about 0.05, so the 15-step cap ends the
        /// loop with alpha near 0.25.
        /// </summary>
        static IEnumerator HotfixHeroRankUp()
        {
            for (int i = 0; i < 15; i++)
            {
                _showModelAlpha -= Time.deltaTime * 3f;
                if (_showModel != null)
                {
                    _showModel.SetAlpha(_showModelAlpha);
                }

                if (_showModelAlpha <= 0)
                {
                    break;
                }
                yield return null;
                yield return null;
            }

            // The model is moved to z 100000 while the new skin is applied. The wrapped handler is
            // called directly with flag 0 because the replacement would stop _rankCoroutine, which
            // is this coroutine.
            if (_panel != null)
            {
                if (_showModel != null)
                {
                    Vector3 tempPos = _showModel.transform.localPosition;
                    tempPos.z = 100000;
                    _showModel.transform.localPosition = tempPos;
                }

                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as HeroInfo;
                __Hotfix_HeroManager_OnHeroSkinChanged.Invoke(_panel, _heroInfo, (byte)0);
            }

            // After 0.1 seconds the model returns to z 0, and after another 0.5 seconds the result
            // panel opens for whatever hero is shown then, before the effect is hidden.
            yield return new WaitForSeconds(0.1f);

            if (_showModel != null)
            {
                Vector3 tempPos = _showModel.transform.localPosition;
                tempPos.z = 0;
                _showModel.transform.localPosition = tempPos;
            }

            yield return new WaitForSeconds(0.5f);

            HeroInfo _heroInfo1 = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as HeroInfo;
            if (_heroInfo1 != null)
            {
                Dalnoro.App.UI.UIManager.ShowModule("HeroRankUpResultPanel", _heroInfo1);
            }

            if (_rankModelEffecf != null)
            {
                _rankModelEffecf.SetActive(false);
            }
        }

        [ReplaceFunction]
        private static void OnLoadComplete(Dalnoro.Module.HeroMainPanel panel, GameObject obj)
        {
            // Each finished model load restarts the container's scale tween from its start, when
            // the container has one.
            __Hotfix_OnLoadComplete.Invoke(panel, obj);

            TweenScale tween = ((GameObject)ClassPrivateTool.GetPrivateField(panel, "_modelContainer")).GetComponent<TweenScale>();
            if (tween != null)
            {
                tween.ResetToStart();
                tween.PlayForward();
            }
        }


        [ReplaceFunction]
        private static void OnSelectIndexChanged(Dalnoro.Module.HeroMainPanel panel, int index)
        {
            // The energize group is hidden up front for every index except 2, then the panel's own
            // tab switch runs.
            if (index != 2)
            {
                (ClassPrivateTool.GetPrivateField(panel, "_energizeGroup") as Dalnoro.Module.HeroEnergizeGroup).gameObject.SetActive(false);
            }
            __Hotfix_OnSelectIndexChanged.Invoke(panel, index);

            // For the clothes or faeries tab, all seven built-in groups are hidden and only the
            // matching hotfix group is shown and initialised with the current hero.
            if (index == Dalnoro.Enum.HotfixHeroMainFlag.Clothes)
            {
                Dalnoro.Module.HeroInfoGroup _infoGroup = ClassPrivateTool.GetPrivateField(panel, "_infoGroup") as Dalnoro.Module.HeroInfoGroup;
                Dalnoro.Module.HeroDegreeGroup _degreeGroup = ClassPrivateTool.GetPrivateField(panel, "_degreeGroup") as Dalnoro.Module.HeroDegreeGroup;
                Dalnoro.Module.HeroSkinGroup _skinGroup = ClassPrivateTool.GetPrivateField(panel, "_skinGroup") as Dalnoro.Module.HeroSkinGroup;
                Dalnoro.Module.HeroRenewalGroup _renewalGroup = ClassPrivateTool.GetPrivateField(panel, "_renewalGroup") as Dalnoro.Module.HeroRenewalGroup;
                Dalnoro.Module.HeroEnergizeGroup _energizeGroup = ClassPrivateTool.GetPrivateField(panel, "_energizeGroup") as Dalnoro.Module.HeroEnergizeGroup;
                Dalnoro.Module.HeroRobotGroup _robotGroup = ClassPrivateTool.GetPrivateField(panel, "_robotGroup") as Dalnoro.Module.HeroRobotGroup;
                Dalnoro.Module.HeroRankGroup _rankGroup = ClassPrivateTool.GetPrivateField(panel, "_rankGroup") as Dalnoro.Module.HeroRankGroup;
                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;

                _infoGroup.gameObject.SetActive(false);
                _degreeGroup.gameObject.SetActive(false);
                _skinGroup.gameObject.SetActive(false);
                _renewalGroup.gameObject.SetActive(false);
                _energizeGroup.gameObject.SetActive(false);
                _robotGroup.gameObject.SetActive(false);
                _rankGroup.gameObject.SetActive(false);
                _faeriesGroup.gameObject.SetActive(false);
                _clothesGroup.gameObject.SetActive(true);
                _clothesGroup.Init(_heroInfo);
            }
            else if (index == Dalnoro.Enum.HotfixHeroMainFlag.Faeries)
            {
                Dalnoro.Module.HeroInfoGroup _infoGroup = ClassPrivateTool.GetPrivateField(panel, "_infoGroup") as Dalnoro.Module.HeroInfoGroup;
                Dalnoro.Module.HeroDegreeGroup _degreeGroup = ClassPrivateTool.GetPrivateField(panel, "_degreeGroup") as Dalnoro.Module.HeroDegreeGroup;
                Dalnoro.Module.HeroSkinGroup _skinGroup = ClassPrivateTool.GetPrivateField(panel, "_skinGroup") as Dalnoro.Module.HeroSkinGroup;
                Dalnoro.Module.HeroRenewalGroup _renewalGroup = ClassPrivateTool.GetPrivateField(panel, "_renewalGroup") as Dalnoro.Module.HeroRenewalGroup;
                Dalnoro.Module.HeroEnergizeGroup _energizeGroup = ClassPrivateTool.GetPrivateField(panel, "_energizeGroup") as Dalnoro.Module.HeroEnergizeGroup;
                Dalnoro.Module.HeroRobotGroup _robotGroup = ClassPrivateTool.GetPrivateField(panel, "_robotGroup") as Dalnoro.Module.HeroRobotGroup;
                Dalnoro.Module.HeroRankGroup _rankGroup = ClassPrivateTool.GetPrivateField(panel, "_rankGroup") as Dalnoro.Module.HeroRankGroup;
                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;

                _infoGroup.gameObject.SetActive(false);
                _degreeGroup.gameObject.SetActive(false);
                _skinGroup.gameObject.SetActive(false);
                _renewalGroup.gameObject.SetActive(false);
                _energizeGroup.gameObject.SetActive(false);
                _robotGroup.gameObject.SetActive(false);
                _rankGroup.gameObject.SetActive(false);
                _clothesGroup.gameObject.SetActive(false);
                _faeriesGroup.gameObject.SetActive(true);
                _faeriesGroup.Init(_heroInfo);
            }
            else
            {
                // Any other tab hides both hotfix groups, so they never stay on top of a built-in
                // group.
                _clothesGroup.gameObject.SetActive(false);
                _faeriesGroup.gameObject.SetActive(false);
            }
        }

        [ReplaceFunction]
        private static void InitPanel(Dalnoro.Module.HeroMainPanel panel)
        {
            // After the panel's own setup, the rank tab is hidden when energize is open; otherwise
            // it shows only for an active hero whose rank exceeds heroMainHideRank. For example,
            // with heroMainHideRank 3, an active rank 4 hero shows it and a rank 3 hero does not.
            __Hotfix_InitPanel.Invoke(panel);
            GameObject _rankTab = ClassPrivateTool.GetPrivateField(panel, "_rankTab") as GameObject;
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;
            if (_heroInfo.IsOpenEnergize())
            {
                _rankTab.SetActive(false);
            }
            else
            {
                _rankTab.SetActive(_heroInfo.rank > ProjectDefined.GetInstance().heroMainHideRank && _heroInfo.isActive);
            }
            UIGrid _tabBarGrid = ClassPrivateTool.GetPrivateField(panel, "_tabBarGrid") as UIGrid;
            // Hidden tabs are skipped by the grid, and the reposition closes the gaps they leave.
            _tabBarGrid.hideInactive = true;
            _tabBarGrid.Reposition();
        }

        [ReplaceFunction]
        private static void HeroChange(Dalnoro.Module.HeroMainPanel panel)
        {
            // The hotfix groups are re-initialised for the new hero and the wrapped handler still
            // runs. Tab 2 without energize, or tab 1 with it, instead jumps to tab 0 and returns
            // before the wrapped handler.
            int _selectFlag = (int)ClassPrivateTool.GetPrivateField(panel, "_selectFlag");
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;
            Dalnoro.App.UI.TabBar _tabBar = ClassPrivateTool.GetPrivateField(panel, "_tabBar") as Dalnoro.App.UI.TabBar;
            if (_selectFlag == Dalnoro.Enum.HotfixHeroMainFlag.Clothes)
            {
                _clothesGroup.Init(_heroInfo);
            }
            else if (_selectFlag == Dalnoro.Enum.HotfixHeroMainFlag.Faeries)
            {
                _faeriesGroup.Init(_heroInfo);
            }
            else if (_selectFlag == 2)
            {
                if (!_heroInfo.IsOpenEnergize())
                {
                    _tabBar.SelectIndex = 0;
                    return;
                }
            }
            else if (_selectFlag == 1)
            {
                if (_heroInfo.IsOpenEnergize())
                {
                    _tabBar.SelectIndex = 0;
                    return;
                }
            }
            __Hotfix_HeroChange.Invoke(panel);
        }

        /// <summary>
        /// The hero shown by the previous ShowHeroInfo call; OnDisable clears it.
        /// </summary>
        private static HeroInfo _lastInfo;

        /// <summary>
        /// True only for a hero owned by someone else: a nonzero userId different from the player's
        /// roleId. A userId of 0 counts as the player's own hero.
        /// </summary>
        public static bool IsOtherHero(HeroInfo heronInfo)
        {
            return heronInfo != null && heronInfo.userId != Dalnoro.App.User.UserManager.roleId && heronInfo.userId != 0;
        }

        [ReplaceFunction]
        private static void ShowHeroInfo(Dalnoro.Module.HeroMainPanel panel)
        {
            Dalnoro.Module.HeroEquipGroup _eqripGroup = ClassPrivateTool.GetPrivateField(panel, "_eqripGroup") as Dalnoro.Module.HeroEquipGroup;
            UILabel _nameLabel = ClassPrivateTool.GetPrivateField(panel, "_nameLabel") as UILabel;
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;
            // 当前英雄没激活时，判断上一个英雄是否没激活优化，促使没激活时，展示原画
            if (_lastInfo != null && !_lastInfo.isActive && !_heroInfo.isActive && _lastInfo.unitId != _heroInfo.unitId)
            {
                // Moving between two different inactive heroes marks the previous one to use the
                // model path when it is shown again.
                _lastInfo.isShowTex = true;
            }
            _lastInfo = _heroInfo;

            bool _isActive = (bool)ClassPrivateTool.GetPrivateProperty(panel, "IsActive");
            UISprite _campSprite = ClassPrivateTool.GetPrivateField(panel, "_campSprite") as UISprite;
            UISprite _proSprite = ClassPrivateTool.GetPrivateField(panel, "_proSprite") as UISprite;

            List<UILabel> _locations = ClassPrivateTool.GetPrivateField(panel, "_locations") as List<UILabel>;
            Dalnoro.App.UI.CommonIconHeroStar _starSelector = ClassPrivateTool.GetPrivateField(panel, "_starSelector") as Dalnoro.App.UI.CommonIconHeroStar;
            Dalnoro.App.UI.TabBar _tabBar = ClassPrivateTool.GetPrivateField(panel, "_tabBar") as Dalnoro.App.UI.TabBar;
            GameObject _rankTab = ClassPrivateTool.GetPrivateField(panel, "_rankTab") as GameObject;
            // _energizeTab is a static member of HeroMainPanel, so it is read with the static
            // accessor instead of from the instance.
            GameObject _energizeTab = ClassPrivateTool.GetStaticNoPublicField(typeof(Dalnoro.Module.HeroMainPanel), "_energizeTab") as GameObject;
            UIGrid _tabBarGrid = ClassPrivateTool.GetPrivateField(panel, "_tabBarGrid") as UIGrid;
            GameObject _archivesButton = ClassPrivateTool.GetPrivateField(panel, "_archivesButton") as GameObject;
            GameObject _reviewButton = ClassPrivateTool.GetPrivateField(panel, "_reviewButton") as GameObject;

            bool isOtherHero = IsOtherHero(_heroInfo);
            _eqripGroup.Init(_heroInfo);
            // Equipment is shown when the panel reports the hero as active, or when viewing
            // another player's hero; archives and review are hidden for other players' heroes.
            _eqripGroup.gameObject.SetActive(_isActive || isOtherHero);

            _archivesButton.SetActive(!isOtherHero);
            _reviewButton.SetActive(!isOtherHero);
            _reviewButton.SetActive(!isOtherHero);

            _nameLabel.text = _heroInfo.name;
            _campSprite.spriteName = Dalnoro.App.UI.UIUtil.GetCommonIconCamp(_heroInfo.definition.camp);
            _proSprite.spriteName = Dalnoro.App.UI.UIUtil.GetCommonIconProfessionNoBg(_heroInfo.definition.profession);

            // Fills one label per location string and hides the rest. With 2 strings and 4 labels,
            // labels 0 and 1 show text and 2 and 3 are hidden; a null location array hides all
            // labels.
            int i = 0;
            if (_heroInfo.definition.location != null)
            {
                for (; i < _locations.Count; i++)
                {
                    if (i >= _heroInfo.definition.location.Length)
                    {
                        break;
                    }
                    _locations[i].gameObject.SetActive(true);
                    _locations[i].text = _heroInfo.definition.location[i];
                }
            }
            for (int j = i; j < _locations.Count; j++)
            {
                _locations[j].gameObject.SetActive(false);
            }

            _starSelector.Init(_heroInfo.rank);
            // Every tab after the first one is visible only for an active hero; tab 0 is never
            // changed here.
            for (int tabIndex = 1; tabIndex < _tabBar.items.Count; tabIndex++)
            {
                _tabBar.items[tabIndex].target.SetActive(_heroInfo.isActive);
            }
            // The rank tab needs a rank above heroMainHideRank and is then hidden again when
            // energize is open or the panel's IsActive is false.
            _rankTab.SetActive((_heroInfo.rank > ProjectDefined.GetInstance().heroMainHideRank));
            bool isOpenEnergize = _heroInfo.IsOpenEnergize();
            _energizeTab.SetActive(isOpenEnergize && (_isActive || isOtherHero));
            if (isOpenEnergize || !_isActive)
            {
                _rankTab.SetActive(false);
            }

            // Tabs 3, 4 and the clothes tab start hidden. Clothes is re-shown for another player's
            // hero that has skin info, or for the player's own inactive hero with at least one
            // clothes entry; an own active hero keeps it hidden.
            _tabBar.items[3].target.SetActive(false);
            _tabBar.items[4].target.SetActive(false);
            _tabBar.items[Dalnoro.Enum.HotfixHeroMainFlag.Clothes].target.SetActive(false);
            if (isOtherHero)
            {
                if (Dalnoro.App.NewSkinManager.GetSkinInfo(_heroInfo) != null)
                {
                    _tabBar.items[Dalnoro.Enum.HotfixHeroMainFlag.Clothes].target.SetActive(true);
                }
            }
            else
            {
                if (!_heroInfo.isActive)
                {
                    if (Dalnoro.App.NewSkinManager.GetClothesList(_heroInfo, true).Count > 0)
                    {
                        _tabBar.items[Dalnoro.Enum.HotfixHeroMainFlag.Clothes].target.SetActive(true);
                    }
                }
            }

            ClassPrivateTool.CallPrivateMethod(panel, "RefreshRenewalTab");
            // The channel-wide skin hide overrides every earlier choice for the clothes tab and is
            // applied after RefreshRenewalTab.
            if (HotChannelManager.IsHideSkin)
            {
                _tabBar.items[Dalnoro.Enum.HotfixHeroMainFlag.Clothes].target.SetActive(false);
            }
            _tabBarGrid.hideInactive = true;
            _tabBarGrid.Reposition();

            ClassPrivateTool.CallPrivateMethod(panel, "HeroRedInfo");
            RefreshRankCheckBtn(panel);

            Transform nameBtnTra = panel.transform.Find("InfoPanel/HeroTitle/SetNameBtn");
            if (nameBtnTra != null)
            {
                // The rename button follows the panel's IsActive property.
                nameBtnTra.gameObject.SetActive(_isActive);
            }

            // No reposition here because the button group is repositioned right after.
            SetShowButton(panel, _heroInfo, isOtherHero, false);

            panel.transform.Find("InfoPanel/ButtonGroup").GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// The show toggle appears only for the player's own hero with a nonzero drawing id, and it
        /// is selected when isShowTex is false.
        /// </summary>
        private static void SetShowButton(Dalnoro.Module.HeroMainPanel panel, HeroInfo _heroInfo, bool isOtherHero, bool isReposition)
        {
            // 立绘
            Transform showBtnTra = panel.transform.Find("InfoPanel/ShowButton");
            if (showBtnTra != null)
            {
                if (!isOtherHero && ShowDrawId(_heroInfo) != 0)
                {
                    showBtnTra.gameObject.SetActive(true);
                    showBtnTra.GetComponent<Dalnoro.Mount.ToggleButton>().selected = !_heroInfo.isShowTex;
                }
                else
                {
                    showBtnTra.gameObject.SetActive(false);
                }
            }

            if (isReposition)
            {
                panel.transform.Find("InfoPanel/ButtonGroup").GetComponent<UIGrid>().Reposition();
            }
        }

        /// <summary>
        /// The rank arrows are shown only for the player's own inactive hero, and each one is
        /// hidden at its end of the range. With min 1, max 5 and rank 1, only the right arrow
        /// shows; in every other case both are hidden.
        /// </summary>
        private static void RefreshRankCheckBtn(Dalnoro.Module.HeroMainPanel panel)
        {
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(panel, "_heroInfo") as HeroInfo;
            bool isOtherHero = IsOtherHero(_heroInfo);
            GameObject leftBtn = panel.transform.Find("InfoPanel/HeroTitle/LeftButton").gameObject;
            GameObject rightBtn = panel.transform.Find("InfoPanel/HeroTitle/RightButton").gameObject;
            if (_heroInfo != null && !_heroInfo.isActive && !isOtherHero)
            {
                byte minRank = Dalnoro.Defined.HeroUpgradeDefined.GetInstance().GetMinRank(_heroInfo.unitId);
                byte maxRank = Dalnoro.Defined.HeroUpgradeDefined.GetInstance().GetMaxRank(_heroInfo.unitId);

                bool isMinRank = _heroInfo.rank == minRank;
                bool isMaxRank = _heroInfo.rank == maxRank;

                leftBtn.gameObject.SetActive(!isMinRank);
                rightBtn.gameObject.SetActive(!isMaxRank);
            }
            else
            {
                leftBtn.gameObject.SetActive(false);
                rightBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Previews the next lower rank, clamped to the minimum, so rank 3 with min 1 becomes 2;
        /// the real hero data is replaced only on the panel.
        /// </summary>
        private static void ClickLeft(GameObject go)
        {
            if (_panel != null)
            {
                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as HeroInfo;
                byte minRank = Dalnoro.Defined.HeroUpgradeDefined.GetInstance().GetMinRank(_heroInfo.unitId);

                byte rank = (byte)(_heroInfo.rank - 1);
                if (rank < minRank)
                {
                    rank = minRank;
                }

                HeroInfo newInfo = CreateHeroInfo(_heroInfo, rank);
                RefreshInfo(_panel, newInfo);
            }
        }

        /// <summary>
        /// Previews the next higher rank, clamped to the maximum, so rank 5 with max 5 stays 5.
        /// </summary>
        private static void ClickRight(GameObject go)
        {
            if (_panel != null)
            {
                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(_panel, "_heroInfo") as HeroInfo;
                byte maxRank = Dalnoro.Defined.HeroUpgradeDefined.GetInstance().GetMaxRank(_heroInfo.unitId);

                byte rank = (byte)(_heroInfo.rank + 1);
                if (rank > maxRank)
                {
                    rank = maxRank;
                }

                HeroInfo newInfo = CreateHeroInfo(_heroInfo, rank);
                RefreshInfo(_panel, newInfo);
            }
        }

        /// <summary>
        /// The field is set first because ShowHeroInfo, RefreshModel and HeroChange each read
        /// _heroInfo; they then run in that order.
        /// </summary>
        private static void RefreshInfo(Dalnoro.Module.HeroMainPanel panel, HeroInfo info)
        {
            ClassPrivateTool.SetPrivateField(panel, "_heroInfo", info);
            ClassPrivateTool.CallPrivateMethod(panel, "ShowHeroInfo");
            ClassPrivateTool.CallPrivateMethod(panel, "RefreshModel");
            ClassPrivateTool.CallPrivateMethod(panel, "HeroChange");
        }

        /// <summary>
        /// Builds a preview hero at the given rank. Its level is that rank's levelMax, and advanced
        /// is the highest value for that level, or level 0 when the rank has no definition. The
        /// flags are copied from the source.
        /// </summary>
        private static HeroInfo CreateHeroInfo(HeroInfo source, byte rank)
        {
            Dalnoro.Defined.HeroRankUpDefinition def = Dalnoro.Defined.HeroUpgradeDefined.GetInstance().GetRankUpDef(source.unitId, rank);

            HeroInfo info = new HeroInfo();
            info.unitId = source.unitId;
            if (def != null)
            {
                info.level = def.levelMax;
                info.advanced = Dalnoro.Defined.HeroUpgradeDefined.GetInstance().GetMaxAdvancedByLevel(source.unitId, def.levelMax, def.rank);
            }
            else
            {
                info.level = 0;
            }
            info.rank = (byte)rank;
            info.isEverActived = source.isEverActived;
            info.isActive = source.isActive;
            info.isShowTex = source.isShowTex;

            // The source hero is changed as well. When inactive, it is set to show the model,
            // after its old isShowTex value was already copied to the new info.
            if (!source.isActive)
            {
                source.isShowTex = true;
            }

            return info;
        }

        [ReplaceFunction]
        private static void OnReviewClick(Dalnoro.Module.HeroMainPanel source, GameObject go)
        {
            // Opens the introduction by unit id and does nothing while no hero is set.
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo") as HeroInfo;
            if (_heroInfo != null)
            {
                Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.HeroIntroductionNewPanel, _heroInfo.unitId);
            }
        }

        [ReplaceFunction]
        private static void OnClickArchives(Dalnoro.Module.HeroMainPanel source, GameObject go)
        {
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo") as HeroInfo;
            // Heroes whose definition has drawId 0 open the first archives panel, and all others
            // open the second; both receive the definition and degreeLevel in an object array.
            if (_heroInfo.definition.drawId == 0)
            {
                Dalnoro.App.UI.UIManager.ShowModule("HeroArchivesPanel", new object[] { _heroInfo.definition, _heroInfo.degreeLevel });
            }
            else
            {
                Dalnoro.App.UI.UIManager.ShowModule(Dalnoro.Enums.HotfixUIModuleName.HeroArchives2Panel, new object[] { _heroInfo.definition, _heroInfo.degreeLevel });
            }
        }
    }
}

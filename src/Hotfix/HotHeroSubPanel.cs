/*
 * Adds a pet head to the hero sub-panel's pet button. RefreshPetHead picks the formation or pet
 * for the current fight type and loads its head icon asynchronously into a shared UITexture. It
 * runs after Init or a save, and on pet save, level, VIP and formation events. The panel, texture
 * and icon callback are static, so only the most recently enabled panel is tracked. OnEnable
 * subscribes to the events; OnDisable removes them, cancels pending icon loads and resets the hero
 * tween.
 */
using UnityEngine;

using wxb;
using Dalnoro.App.Util;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Guide;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Loader;
using Dalnoro.App.Fight;
using Dalnoro.App.Activity;

using Dalnoro.App;
using Dalnoro.App.Faeries;
using Dalnoro.App.FairArena;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease, ReplaceType(typeof(Dalnoro.Module.HeroSubPanel))]
    class HotHeroSubPanel
    {
        /// <summary>
        /// Set while the panel is enabled and cleared in OnDisable; the event handlers do nothing
        /// when it is null.
        /// </summary>
        static Dalnoro.Module.HeroSubPanel _panel;
        static wxb.Hotfix __Hotfix_OnEnable;
        static wxb.Hotfix __Hotfix_OnDisable;
        [ReplaceFunction]
        public static void OnEnable(Dalnoro.Module.HeroSubPanel panel)
        {
            _panel = panel;

            __Hotfix_OnEnable.Invoke(panel);
            HotPetFightSettingHandler.OnPetSaveLoad += OnPetSaveLoad;
            UserManager.OnLevelUpgrade += OnLevelUpgrade;
            UserManager.OnVipLevelChanged += OnVipLevelChanged;

            FairArenaManager.OnFormationSave += OnFormationSave;
            ImmortalArrayManager.OnReqSaveFormation += OnFormationSave2;
        }

        [ReplaceFunction]
        public static void OnDisable(Dalnoro.Module.HeroSubPanel panel)
        {
            _panel = null;

            __Hotfix_OnDisable.Invoke(panel);
            var _heroTween = panel.GetPrivateField("_heroTween" ) as TweenPosition;
            if (_heroTween != null)
            {
                _heroTween.ResetToStart();
            }
            // Cancelling pending loads keeps OnLoadIconComplete from filling the texture after the
            // panel is disabled.
            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
            HotPetFightSettingHandler.OnPetSaveLoad -= OnPetSaveLoad;
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            UserManager.OnVipLevelChanged -= OnVipLevelChanged;
            FairArenaManager.OnFormationSave -= OnFormationSave;
            ImmortalArrayManager.OnReqSaveFormation -= OnFormationSave2;
        }

        /// <summary>
        /// Texture of the PetBtn/Icon child. RefreshPetHead captures it and OnLoadIconComplete
        /// writes to it.
        /// </summary>
        static UITexture _uiTex = null;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnSaveSuccess;
        private static void OnLevelUpgrade(uint oldLevel, uint newLevel)
        {
            RefreshPetHead(_panel);
        }

        private static void OnVipLevelChanged(byte level)
        {
            RefreshPetHead(_panel);
        }

        static void OnPetSaveLoad()
        {
            if (_panel!=null)
            {
                RefreshPetHead(_panel);
            }
        }
        [ReplaceFunction]
        static void Init(Dalnoro.Module.HeroSubPanel panel, FightParam fightParam)
        {
            __Hotfix_Init.Invoke(panel, fightParam);
            RefreshPetHead(panel);
        }

        static void RefreshPetHead(Dalnoro.Module.HeroSubPanel panel)
        {
            // The pet button shows when FuncFixedId_9 is open or the fight is a pet-master trial
            // or Leitai. The icon is hidden and the normal sprite shown first. The icon replaces
            // the sprite only when a load completes, so a fight with no pet keeps the sprite.
            if (panel == null)
                return;
            var _fightParam = panel.GetPrivateField("_fightParam") as FightParam;
            if (_fightParam == null)
                return;
            var trans = panel.transform.Find("Animation/PetBtn");
            if (trans != null)
            {
                trans.gameObject.SetActive(LevelOpenVerify.IsOpen(FuncFixedId.FuncFixedId_9, false) ||_fightParam.fightWayType == FightWayType.PetMasterTrials || _fightParam.fightWayType == FightWayType.PetMasterLeitai);
            }
            trans = panel.transform.Find("Animation/PetBtn/Icon");
            if (trans != null)
            {
                trans.gameObject.SetActive(false);
                _uiTex = trans.GetComponent<UITexture>();

                trans = panel.transform.Find("Animation/PetBtn/NormalSprite");
                if (trans != null)
                {
                    trans.gameObject.SetActive(true);
                }

                if (_uiTex == null)
                    return;

                FightSettingInfo info = null;
                // When loadSourceFightType is 0, fightWayType chooses the source. Several modes
                // read dedicated settings, pet-master fights look the pet up in FairArenaManager
                // instead of PetNewManager, and other types use the formation handler. A nonzero
                // loadSourceFightType selects that formation instead.
                if (_fightParam.loadSourceFightType == 0)
                {
                    if (_fightParam.fightWayType == FightWayType.Snow || _fightParam.fightWayType == FightWayType.SnowRevenge)
                    {
                        info = HotFightSettingHandler.snowZoneInfo;
                        ShowPet(info);
                        return;
                    }
                    else if (_fightParam.fightWayType == FightWayType.SandRiverGreen || _fightParam.fightWayType == FightWayType.SandRiverGreenRe)
                    {
                        info = HotFightSettingHandler.sandGreenInfo;
                        ShowPet(info);
                        return;
                    }
                    else if (_fightParam.fightWayType == FightWayType.PetMasterLeitai || _fightParam.fightWayType == FightWayType.PetMasterTrials)
                    {
                        info = FairArenaManager.GetFormation(_fightParam.fightWayType);
                        // If no formation, pet or pet info is found, nothing is loaded and the
                        // normal sprite stays.
                        if (info != null && info.petList.Count > 0)
                        {
                            var petInfo = FairArenaManager.GetPetInfoByUid(info.petList[0].uid);
                            if (petInfo != null)
                            {
                                AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
                                AssetManager.iconLoader.Load("Icon/Unit", petInfo.headIconId, OnLoadIconComplete, null, null, true);
                                return;
                            }

                        }
                    }
                    else if (_fightParam.fightWayType == FightWayType.PvES_HeroPath)
                    {
                        info = HotFightSettingHandler.heroPathPVEInfo;
                        ShowPet(info);
                        return;
                    }
                    else if (_fightParam.fightWayType == FightWayType.IslandPet)
                    {
                        info = HotFightSettingHandler.NewMysteryAppend;
                        ShowPet(info);
                        return;
                    }
                    else if (_fightParam.fightWayType == FightWayType.ActivityPvETimeLimitBoss)
                    {
                        FightSettingInfo tempFightSetting = new FightSettingInfo();
                        PetNewInfo tempPetInfo = null;
                        // The time-limit boss mode takes its pet from the activity handler, keyed
                        // by the ActivityInfo id in extraInfo.
                        ActivityInfo tempActivityInfo = _fightParam.extraInfo as ActivityInfo;
                        HotfixActivityManager.activityTimeLimitBossHandler.GetHeroList(tempActivityInfo.id, out tempPetInfo);
                        if (tempPetInfo != null)
                        {
                            ShowPet(tempPetInfo);
                            return;
                        }
                    }
                    else if (_fightParam.fightWayType == FightWayType.PVEHeroLegend)
                    {
                        info = HotFightSettingHandler.HeroLegendSetting.info;
                        ShowPet(info);
                        return;
                    }
                    else
                    {
                        info = FightManager.formationHandler.GetFormation(_fightParam.fightWayType);

                        ShowPet(info);
                    }

                }
                else
                {
                    info = FightManager.formationHandler.GetFormation(_fightParam.loadSourceFightType);
                    ShowPet(info);
                }

            }
        }

        /// <summary>
        /// Shows only the first pet in the formation. Pending loads with OnLoadIconComplete are
        /// cancelled before a new one starts, so the latest request is the one that fills the
        /// texture.
        /// </summary>
        static void ShowPet(FightSettingInfo fightInfo)
        {
            if (fightInfo != null && fightInfo.petList.Count > 0)
            {
                var petInfo = PetNewManager.GetPetInfoByUid(fightInfo.petList[0].uid);
                if (petInfo != null)
                {
                    AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
                    AssetManager.iconLoader.Load("Icon/Unit", petInfo.headIconId, OnLoadIconComplete, null, null, true);
                }


                var dependShow = _uiTex.transform.Find("PetDependShow");
                if (dependShow != null)
                {
                    HotfixUIUtil.AddPetDependExpend(dependShow, petInfo);
                }



            }
        }
        /// <summary>
        /// Overload for a pet given directly rather than through a formation, as in the time-limit
        /// boss mode.
        /// </summary>
        static void ShowPet(PetNewInfo info)
        {

            if (info != null)
            {
                AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
                AssetManager.iconLoader.Load("Icon/Unit", info.headIconId, OnLoadIconComplete, null, null, true);
            }

            var dependShow = _uiTex.transform.Find("PetDependShow");
            if (dependShow != null)
            {
                HotfixUIUtil.AddPetDependExpend(dependShow, info);
            }
        }

        private static void OnLoadIconComplete(Texture2D ui)
        {
            // Shows the icon and sets the loaded texture. The normal sprite is hidden only while a
            // panel is still tracked.
            _uiTex.gameObject.SetActive(true);
            _uiTex.mainTexture = ui;

            if (_panel != null)
            {
                var trans = _panel.transform.Find("Animation/PetBtn/NormalSprite");
                if (trans != null)
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }

        [ReplaceFunction]
        private static void OnSaveSuccess(Dalnoro.Module.HeroSubPanel panel, FightSettingInfo info)
        {
            // The original save handling runs first, then the pet head is redrawn from the
            // managers' current data.
            __Hotfix_OnSaveSuccess.Invoke(panel, info);

            RefreshPetHead(panel);
        }

        static void OnFormationSave()
        {
            if (_panel == null)
                return;
            RefreshPetHead(_panel);
            // When the pet fight setting panel is not open, this continues the save flow. In save
            // mode it shows a float tip and hides FightSettingPanel2. It then stores the fight
            // param in FightManager.tempFightParam and calls goCallBack if one is set.
            if (!(bool)_panel.GetPrivateField("_isPetFightSettingPanelOpen"))
            {
                var _fightParam = _panel.GetPrivateField("_fightParam") as FightParam;
                if (_fightParam.isSaveMode)
                {
                    UIManager.ShowFloatTips("保存阵容成功！");
                    UIManager.HideModule("FightSettingPanel2");
                }
                FightManager.tempFightParam = _fightParam;
                if (_fightParam.goCallBack != null)
                {
                    _fightParam.goCallBack(_fightParam);
                }
            }
        }

        /// <summary>
        /// Saves from ImmortalArrayManager only redraw the pet head, without the save-flow steps of
        /// OnFormationSave.
        /// </summary>
        static void OnFormationSave2()
        {
            if (_panel == null)
                return;
            RefreshPetHead(_panel);
        }
    }
}

/*
 * Replaces methods of Module.ToolBottomRightBar with static versions that call the matching
 * __Hotfix_ handle and then add pet, skin and adventure-effect behaviour. OnEnable stores the bar
 * in toolBottomRightBar and subscribes click, level-up and NewPetAddEvent handlers. OnDisable
 * clears that field and removes the same handlers, so the two must stay paired. The pet button
 * works in two steps: OnPetClick may redeem the pet award and set isFirst, and the next
 * NewPetAddEvent then opens PetNewPanel. RefreshButton and level-ups both go through
 * CheckShowAdventureEffect, which switches between normal and boss fire effects depending on
 * whether the next adventure level is unlocked.
 */
using UnityEngine;
using System;
using Dalnoro.Defined;
using Dalnoro.App.Item;
using wxb;
using System.Reflection;
using Dalnoro.App.Chat;
using Dalnoro.App.UI;
using Dalnoro.App.Fight;
using System.Linq;
using Dalnoro.Enums;
using Dalnoro.App.Duplicate;
using Dalnoro.App.User;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Notify;
using Dalnoro.Utils;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.ToolBottomRightBar))]
    class HotToolBottomRightBar
    {
        /// <summary>
        /// Set by OnEnable and cleared by OnDisable; OnLevelUp reads it and is subscribed only in
        /// between, so it sees a live bar.
        /// </summary>
        private static Module.ToolBottomRightBar toolBottomRightBar = null;

        /// <summary>
        /// Handles named after the replaced methods; OnEnable, OnDisable, Awake and RefreshButton
        /// invoke them from inside their replacements.
        /// </summary>
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_RefreshButton;

        [ReplaceFunction]
        private static void OnEnable(Module.ToolBottomRightBar bar)
        {
            // Reads the private _guildButton by reflection; the component check means the
            // HotfixItem bound to GuildRedPacketButton is added only once, not again on each
            // re-enable.
            GameObject guildButton = ClassPrivateTool.GetPrivateField(bar, "_guildButton") as GameObject;
            if (guildButton.GetComponent<Module.HotfixItem>() == null)
            {
                Module.HotfixItem hotBt = guildButton.AddComponent<Module.HotfixItem>();
                hotBt.InitWithHotfixName(typeof(Module.GuildRedPacketButton).Name);
            }
            toolBottomRightBar = bar;
            __Hotfix_OnEnable.Invoke(bar);
            // Every subscription made here has a matching removal in OnDisable; without that,
            // repeated enables would stack duplicate handlers.
            UserManager.OnLevelUpgrade += OnLevelUp;
            // Pet and skin buttons are looked up by path and may be absent; a missing one simply
            // gets no handler.
            Transform petButton = bar.transform.Find("Panel/Tween/Grid/PetButton");
            if (petButton != null)
            {
                UIEventListener.Get(petButton.gameObject).onClick += OnPetClick;
            }

            Transform skinButton = bar.transform.Find("Panel/Tween/Grid/SkinButton");
            if (skinButton != null)
            {
                UIEventListener.Get(skinButton.gameObject).onClick += OnSkinButtonClick;

                // The channel setting hides the skin button but leaves its click handler attached.
                if (HotChannelManager.IsHideSkin)
                {
                    skinButton.gameObject.SetActive(false);
                }
            }


            // When IsCloseVip is set, the skin button is hidden whatever the channel setting is,
            // and the object read from _guildButton is hidden too.
            if (IosArraignment.IsCloseVip)
            {
                if (skinButton != null)
                {
                    skinButton.gameObject.SetActive(false);
                }
                GameObject inviteButton = ClassPrivateTool.GetPrivateField(bar, "_guildButton") as GameObject;
                inviteButton.SetActive(false);
            }

            HotfixEventUtil.AddEventListener("NewPetAddEvent", NewPetAddEvent);
            // Resets the pending flag, so a NewPetAddEvent that arrives before any pet click opens
            // nothing.
            isFirst = false;
        }
           
        [ReplaceFunction]
        private static void OnDisable(Module.ToolBottomRightBar bar)
        {
            toolBottomRightBar = null;
            __Hotfix_OnDisable.Invoke(bar);
            Transform petButton = bar.transform.Find("Panel/Tween/Grid/PetButton");
            if (petButton != null)
            {
                UIEventListener.Get(petButton.gameObject).onClick -= OnPetClick;
            }
            Transform skinButton = bar.transform.Find("Panel/Tween/Grid/SkinButton");
            if (skinButton != null)
            {
                UIEventListener.Get(skinButton.gameObject).onClick -= OnSkinButtonClick;
            }

            UserManager.OnLevelUpgrade -= OnLevelUp;
            HotfixEventUtil.RemoveEventListener("NewPetAddEvent", NewPetAddEvent);
        }

        private static void OnSkinButtonClick(GameObject go)
        {
            Dalnoro.App.UI.UIManager.ShowModule(HotfixUIModuleName.DisplaySkinPanel); 
        }


        /// <summary>
        /// Set only after OnPetClick redeems the pet award; NewPetAddEvent consumes it, so only the
        /// first new-pet event after that click opens the panel.
        /// </summary>
        static bool isFirst = false;
        private static void NewPetAddEvent(object p)
        {
            // Needs both the pending flag and at least one pet; with an empty list the flag stays
            // set for a later event.
            if (isFirst && PetNewManager.petList.Count > 0)
            {
                isFirst = false;
                App.UI.UIManager.ShowModule("PetNewPanel");
            }
        }
        private static void OnPetClick(GameObject go)
        {
            // Cleared first, so a flag left pending from an earlier click cannot open the panel
            // after this one.
            isFirst = false;
            // 开启等级判定
            if (LevelOpenVerify.IsOpen(FuncFixedId.PET))
            {
                // While the pet award is under its client limit, the click redeems one unit and
                // leaves the panel to NewPetAddEvent. At the limit it opens PetNewPanel directly,
                // or shows a tip if there are no pets.
                if (!AwardManager.IsToLimitClient(HotProjectDefined.petAwardId))
                {
                    AwardManager.Exchange(HotProjectDefined.petAwardId,1,false);
                    isFirst = true;
                    return;
                }
                else
                {
                    if (PetNewManager.petList.Count <= 0)
                    {
                        App.UI.UIManager.ShowFloatTips(LangDefined.GetText("灵宠数量为0"));
                        return;
                    }
                    App.UI.UIManager.ShowModule("PetNewPanel");
                }
            }
            // Reached only when the feature is locked or the panel was opened; the early returns
            // above skip this analytics event.
            TalkingDataManager.OnEvent("每日入口按钮", "点击", "【主界面】灵宠");
        }

        [ReplaceFunction]
        static void Awake(Module.ToolBottomRightBar bar)
        {
            // Base Awake runs first; notify badges are then attached to the hero button and, if
            // present, the pet button.
            __Hotfix_Awake.Invoke(bar);
            GameObject heroButton = ClassPrivateTool.GetPrivateField(bar, "_heroButton") as GameObject;
            AddNotify((int)NotifyType.PetAward, heroButton);
            GameObject adventureButton = (GameObject)ClassPrivateTool.GetPrivateField(bar, "_adventureButton");
            Transform before = adventureButton.transform.Find("beforeEffect");
            if (before != null)
            {
                // Changes the beforeEffect panel order by 1, and only when that child exists.
                UIUtil.UpdatePanelOrder(before.GetComponent<UIPanel>(), 1);
            }
            Transform petButton = bar.transform.Find("Panel/Tween/Grid/PetButton");
            if (petButton != null)
            {
                AddNotify((int)NotifyType.PetMorePetIsNew, petButton.gameObject);
            }
        }
            
       

        [ReplaceFunction]
        private static void OnAdventureButtonClick(Module.ToolBottomRightBar bar, GameObject go)
        {

            // Does nothing while ADVENTURE is locked. Otherwise it re-inits the bar in fight mode,
            // and switches the main city to adventure only when goCallBack is set.
            if (LevelOpenVerify.IsOpen(FuncFixedId.ADVENTURE))
            {
                bar.isShowFight = true;
                bar.Init(null, bar.isShowFight);
                if (bar.goCallBack != null)
                {
                    App.MainCity.MainCityManager.ChangeToAdventure(true);
                    bar.goCallBack(bar.isShowFight);
                }
            }

        }

        /// <summary>
        /// Shows a NotifyRoundTip widget attached to go. Its key joins a prefix, the object name
        /// and the type; for example a button named PetButton with type 7 gives
        /// ToolActivityButtonsPetButton7, so each button and type pair gets its own widget.
        /// </summary>
        private static void AddNotify(int type, GameObject go, int offsetX = 74, int offsetY = 20)
        {
            NotifyInfo info = new NotifyInfo();
            info.attachObject = go;
            info.offsetX = offsetX;
            info.offsetY = offsetY;
            info.type = type;
            UIManager.ShowWidget("NotifyRoundTip", "ToolActivityButtons" + go.name + info.type.ToString(), info);
        }

        private static void CheckShowAdventureEffect(Module.ToolBottomRightBar source)
        {
            // Normal effects show when a next level exists and its openLevel is at most the user's
            // level. For example, openLevel 30 at user level 30 shows them; with no next level, or
            // at user level 29, the boss effects show instead.
            LevelDefinition definition = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            LevelDefinition next = DuplicateManager.adventureHandler.GetNextLevel(definition);
            if (next != null && next.openLevel <= UserManager.level)
            {
                ShowAdventureEffect(source, true);
            }
            else
            {
                ShowAdventureEffect(source, false);
            }
        }

        private static void ShowAdventureEffect(Module.ToolBottomRightBar source, bool isShow)
        {
            GameObject adventureButton = (GameObject)ClassPrivateTool.GetPrivateField(source, "_adventureButton");

            // Transform.Find returns null for a missing child and .gameObject then throws, so Huo,
            // beforeEffect/knife, Huo_1 and the sibling Centre/Fight/BossButton/Huo_1 must all
            // exist.
            GameObject normalEffect = adventureButton.transform.Find("Huo").gameObject;
            GameObject normalArrowEffect = adventureButton.transform.Find("beforeEffect/knife").gameObject;
            GameObject bossEffect = adventureButton.transform.Find("Huo_1").gameObject;

            GameObject bossButton = source.transform.parent.Find("Centre/Fight/BossButton/Huo_1").gameObject;

            // The two groups are always opposite: with normal fire and arrow on, both boss effects
            // are off.
            normalEffect.SetActive(isShow);
            normalArrowEffect.SetActive(isShow);

            bossEffect.SetActive(!isShow);
            bossButton.SetActive(!isShow);
        }

        [ReplaceFunction]
        private static void RefreshButton(Module.ToolBottomRightBar source, bool isShow)
        {
            // Base refresh runs first, then the effect state is checked again against the current
            // level.
            __Hotfix_RefreshButton.Invoke(source, isShow);
            CheckShowAdventureEffect(source);
        }

        private static void OnLevelUp(uint oldLevel, uint newLevel)
        {
            // Uses the stored bar, since the level-up event passes only the old and new levels.
            CheckShowAdventureEffect(toolBottomRightBar);
        }
    }
} 

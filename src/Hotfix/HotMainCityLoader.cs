/*
 * Extends the main-city loader: after the stored original Load runs, it queues extra UI modules
 * with PreloadManager and applies the hotfix frame-rate setting. The hero path panel is queued
 * when the current scene is a fight scene with fight way type 16 or 33. The doctor lab panel is
 * always queued. A fixed set of panels is added at cacheType 2, and at cacheType 3 that set plus
 * activity panels and further feature panels. Finally it starts loading the player's customized
 * head icon, whose callback is empty.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Scene;
using Dalnoro.App.Loader;
using Dalnoro.App.Effect;
using Dalnoro.App.Unit;
using Dalnoro.Enums;
using Dalnoro.App.User;
using Dalnoro.App.Sound;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.Fight;
using Dalnoro.Defined;
using Dalnoro.App.Misc;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(MainCityLoader))]
    class HotMainCityLoader
    {
        private static wxb.Hotfix __Hotfix_Load;

        [ReplaceFunction]
        public static void Load(MainCityLoader mainCityLoader, SceneInfo info)
        {
            __Hotfix_Load.Invoke(mainCityLoader, info);
            // The empty catch means a failure while reading the current scene info cannot stop the
            // rest of Load from running.
            try
            {
                if (SceneType.IsFightScene(SceneManager.currentType))
                {
                    var currentInfo = SceneManager.currentInfo;
                    if (currentInfo != null && currentInfo.extendData != null && currentInfo.extendData is SceneFightInfo)
                    {
                        var extendData = currentInfo.extendData as SceneFightInfo;
                        var type = extendData.fightWayType;
                        if (type == 16 || type == 33)
                        {
                            PreloadManager.AddUIModule("HeroPathMainPanel");
                        }
                    }
                }
            }catch
            {

            }
            
            
            // The frame rate is set on every load, and after the original Load, so this value
            // replaces any the original may have set.
            Application.targetFrameRate = HotfixFrameRateType.GetFrameRate(HotfixQualityManager.frameRate);

            PreloadManager.AddUIModule(HotfixUIModuleName.ActivityNewDoctorLabPanel);

            // Any cacheType other than 2 or 3 gets no further modules here beyond the doctor lab
            // panel and, in the fight case, the hero path panel.
            if (App.Misc.QualityManager.cacheType == 2)
            {
                PreloadManager.AddUIModule("ActivityPanel");
                PreloadManager.AddUIModule("ShopNewPanel");

                PreloadManager.AddUIModule("MailPanel");
                PreloadManager.AddUIModule("DuplicateDropPreviewPanel");
                PreloadManager.AddUIModule("FightSettingPanel2");
                PreloadManager.AddUIModule("TaskPanel");
                PreloadManager.AddUIModule("ItemGetPanel");
                PreloadManager.AddUIModule("AdventureResultPanel");
            }
            else if (App.Misc.QualityManager.cacheType == 3)
            {
                PreloadManager.AddUIModule("ActivityPanel");
                PreloadManager.AddUIModule("ShopNewPanel");

                PreloadManager.AddUIModule("MailPanel");
                PreloadManager.AddUIModule("DuplicateDropPreviewPanel");
                PreloadManager.AddUIModule("FightSettingPanel2");
                PreloadManager.AddUIModule("TaskPanel");
                PreloadManager.AddUIModule("ItemGetPanel");
                PreloadManager.AddUIModule("AdventureResultPanel");

                // 新手抽卡
                var novicePowerActivityInfo = ActivityManager.GetActivityInfoByteType("novice");
                // Each activity's panel is queued only when its info exists, its definition has
                // unInShowPanel set and it names a panel; a missing activity only skips its own
                // entry.
                if (novicePowerActivityInfo != null && novicePowerActivityInfo.definition.unInShowPanel && !string.IsNullOrEmpty(novicePowerActivityInfo.definition.panelName))
                {
                    PreloadManager.AddUIModule(novicePowerActivityInfo.definition.panelName);
                }

                // 登录奖励
                var loginActivityInfo = ActivityManager.GetActivityInfoByteType("loginDay");
                if (loginActivityInfo != null && loginActivityInfo.definition.unInShowPanel && !string.IsNullOrEmpty(loginActivityInfo.definition.panelName))
                {
                    PreloadManager.AddUIModule(loginActivityInfo.definition.panelName);
                }

                // 战地医生
                var doctorActivityInfo = ActivityManager.GetActivityInfoByteType("doctor");
                if (doctorActivityInfo != null && doctorActivityInfo.definition.unInShowPanel && !string.IsNullOrEmpty(doctorActivityInfo.definition.panelName))
                {
                    PreloadManager.AddUIModule(doctorActivityInfo.definition.panelName);
                }

                PreloadManager.AddUIModule("FriendsPanel");
                PreloadManager.AddUIModule("TreviFountainsPanel");
                PreloadManager.AddUIModule("LabPanel");
                PreloadManager.AddUIModule("ArenaMainPanel");
                PreloadManager.AddUIModule("DailyChallengesPanel");
                PreloadManager.AddUIModule("GuildHallPanel");
                PreloadManager.AddUIModule("VirtualDreamlandPanel");
            }

            // A resource id of 0 skips the load; any other id requests that icon under Icon/Unit.
            var customizeResId = CustomizeShowDefined.GetInstance().GetResId(CustomizeShowType.icon, UserManager.HeadImgId);
            if (customizeResId != 0)
            {
                AssetManager.iconLoader.Load("Icon/Unit", customizeResId, OnLoadIconComplete);
            }
        }

        /// <summary>
        /// Empty completion callback for the head icon load, so the loaded texture is not used in
        /// this class.
        /// </summary>
        static void OnLoadIconComplete(Texture2D obj)
        {
 
        }
    }
}

/*
 * Implements the hot-fix side of the host game interface. Unity lifecycle calls (Start, Update,
 * OnDestroy, OnApplicationQuit) drive one GameMain instance, and the host calls the other
 * overrides to get quest processes, function guides, fight handlers and notify handlers by numeric
 * id. Start sets screen size and frame rate, creates GameMain, records first-run agreement prefs
 * and disables the volume held in a private static field of LightManager. InitAppHandler patches
 * private static lookup tables through reflection, initialises many feature managers and
 * subscribes two listeners, which ReLogining removes again. Quest processes and notify handlers
 * created here are tracked so OnDestroy can pull them out of the managers' private collections and
 * destroy them.
 */
using System;
using Hotfix.src.Dalnoro.App.Notify;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Address;
using Dalnoro.App.Arena;
using Dalnoro.App.AncientWars;
using Dalnoro.App.Chat;
using Dalnoro.App.Comment;
using Dalnoro.App.Fight;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Gear;
using Dalnoro.App.Guide;
using Dalnoro.App.Guild;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Invitation;
using Dalnoro.App.Light;
using Dalnoro.App.Misc;
using Dalnoro.App.MonsterIntrude;
using Dalnoro.App.Notify;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.Property;
using Dalnoro.App.PlayerLog;
using Dalnoro.App.Prefs;
using Dalnoro.App.Quest;
using Dalnoro.App.Rank;
using Dalnoro.App.Scene;
using Dalnoro.App.SnowZone;
using Dalnoro.App.Story;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Version;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.Defined.Hotfix;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.Enum;
using Dalnoro.Module;
using Dalnoro.App.StrokeCat;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.FairArena;
using Dalnoro.App.ThroneNew;

namespace LORLALIN
{
    /// <summary>
    /// Every override here is called by the host at fixed points. Start must run before Update,
    /// because m_GameMain is only assigned in Start. InitAppHandler and ReLogining pair up as
    /// subscribe and unsubscribe for the time-reset and notify-init listeners.
    /// </summary>
    public class HotFixLoop : IGameHotFixInterface
    {
        /// <summary>
        /// Assigned at the start of Start, so GetInstance returns null until Start has run. Each
        /// later Start call replaces it with the newest instance.
        /// </summary>
        private static HotFixLoop m_Instance = null;

        /// <summary>
        /// Created and started in Start. Update calls it without a null check, so it must exist
        /// before the first frame. OnDestroy and OnApplicationQuit only destroy it when it is
        /// non-null.
        /// </summary>
        private GameMain m_GameMain;

        /// <summary>
        /// Holds the notify handlers this class injected into the host dictionary, keyed by notify
        /// id. Null means nothing has been injected yet, or that ClearAndResetNotifys has already
        /// removed them. AddHotfixNotify only injects while this is null.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, BaseNotifyHandle> _tempNotifys;

        /// <summary>
        /// Holds every quest process returned by GetQuestProcess, so ClearAndBaseQuests can remove
        /// each one from QuestProcessManager and destroy it. It is created lazily on the first
        /// GetQuestProcess call and set back to null after a successful clear.
        /// </summary>
        private System.Collections.Generic.List<BaseQuestProcess> _tempBaseQuests;

        /// <summary>
        /// Runs once when the hot-fix module starts. It sets the display, builds and starts
        /// GameMain, applies first-run prefs and finally raises isStart1.
        /// </summary>
        public override void Start()
        {
            HotFixLoop.m_Instance = this;
            // On any platform other than the Windows player or editor, the game goes full screen
            // at a height of 720 and keeps the device aspect ratio. On Windows it opens a 1280x720
            // window.
            if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor)
            {
                // Float aspect ratio of the current screen. For example, a 2340x1080 screen gives
                // about 2.1667, so the width passed below is (int)(720 * 2.1667) = 1560, and the
                // resolution becomes 1560x720.
                var width = (float)Screen.width / Screen.height;
                Screen.SetResolution((int)(720f * width), 720, true);
            }
            else
            {
                Screen.SetResolution(1280, 720, false);
            }
            // Converts the stored quality frame-rate setting into an actual frames-per-second
            // value through HotfixFrameRateType before handing it to Unity.
            Application.targetFrameRate = HotfixFrameRateType.GetFrameRate(HotfixQualityManager.frameRate);

            // GameMain is built and started before anything else that might depend on it. Update,
            // OnDestroy and OnApplicationQuit all use this instance.
            m_GameMain = new GameMain();
            m_GameMain.Start();
            // When VersionManager reports isCloseVip, the gacha perform animation pref is switched
            // off every time Start runs.
            if (VersionManager.isCloseVip)
            {
                PrefsManager.enabledGachaPerformAnim = false;
            }
            ((UnityEngine.Rendering.Volume)ClassPrivateTool.GetStaticNoPublicField(typeof(LightManager), "_mainVolume")).enabled = false;
            // Any exception thrown by the reset or the prefs work is swallowed by the empty catch.
            // Execution continues to isStart1 whatever fails here.
            try
            {
                HeroPathDreamManager.Reset();
                // The agreement time is written only when neither first-run flag is set. Because
                // App.FirstOpenApp is set to true right after, this branch runs at most once per
                // stored prefs.
                if (!PrefsManager.GetBool("App.FirstAccount", false) && !PrefsManager.GetBool("App.FirstOpenApp", false))
                {
                    // A non-empty privacyDate from HotfixVersionManager is stored as the agreement
                    // time unchanged. Otherwise today's local date is used.
                    var privacyDate = HotfixVersionManager.privacyDate;
                    if (!string.IsNullOrEmpty(privacyDate))
                    {
                        HotfixPlayerPrefsUtil.SetUserAgreementTime(privacyDate);
                    }
                    else
                    {
                        var now = DateTime.Now;
                        // Formats the date as year-month-day with no zero padding, so a
                        // single-digit month or day is written with one digit.
                        HotfixPlayerPrefsUtil.SetUserAgreementTime(string.Format("{0}-{1}-{2}", now.Year, now.Month, now.Day));
                    }
                }
                // Marks the app as opened even when the agreement branch was skipped. Later starts
                // therefore never write the agreement time again.
                PrefsManager.SetBool("App.FirstOpenApp", true);
            }
            catch
            {
            }
            // Set even when the try block threw, so isStart1 only shows that Start reached its
            // end, not that first-run setup succeeded.
            HotFixLoop.isStart1 = true;
        }

        public override void Update()
        {
            // Forwards each frame to GameMain. It throws if Start has not assigned m_GameMain yet.
            m_GameMain.Update();
        }

        public static HotFixLoop GetInstance()
        {
            return HotFixLoop.m_Instance;
        }

        /// <summary>
        /// Tear-down order: destroy GameMain first, then pull out the injected quest processes and
        /// notify handlers. After that it detaches static event handlers and clears static lists so
        /// nothing from this instance lingers in shared state.
        /// </summary>
        public override void OnDestroy()
        {
            if (m_GameMain != null)
            {
                m_GameMain.Destroy();
            }
            // Quest processes are cleared before notify handlers. ClearAndBaseQuests catches and
            // logs its own exceptions, so a failure there does not stop the notify cleanup.
            ClearAndBaseQuests();
            ClearAndResetNotifys();
            ActivityManager.OnJoinActivityEvent -= HotGachaQuestProcess.OnJoinActivityEvent;
            // Matches the AddTimeResetListener and OnNewInitEvent subscriptions made in
            // InitAppHandler, so the managers stop calling back into this instance.
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            NotifyManager.OnNewInitEvent -= OnNewInitEvent;
            ServicePushActivityChangeHandler.ClearAll();
            HotLoginScene.RemoveCheckServerResult();
            // These two static lists are cleared directly, because they would otherwise keep their
            // contents across reloads of the module.
            HotFightBaseDecode.logInfoExList.Clear();
            HotFightStatisticsHandler.lastList.Clear();
            Debug.LogWarning("HotFixLoop OnDestroy-----------------------------------------");
        }

        /// <summary>
        /// Removes each tracked quest process from QuestProcessManager's private static _list and
        /// destroys it. If an exception occurs partway, the remaining items are skipped, the error
        /// is logged, and _tempBaseQuests stays non-null.
        /// </summary>
        private void ClearAndBaseQuests()
        {
            try
            {
                if (_tempBaseQuests != null)
                {
                    // Read through reflection with an as cast. If the field is absent or has
                    // another type, processList is null, and the items are then only destroyed,
                    // not removed.
                    var processList = ClassPrivateTool.GetStaticNoPublicField(typeof(QuestProcessManager), "_list") as System.Collections.Generic.List<BaseQuestProcess>;
                    foreach (var item in _tempBaseQuests)
                    {
                        if (processList != null)
                        {
                            processList.Remove(item);
                        }
                        item.Destroy();
                    }
                    // Clearing the reference makes a second call a no-op, and the next
                    // GetQuestProcess starts a fresh list.
                    _tempBaseQuests = null;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("ClearAndBaseQuests:" + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Undoes AddHotfixNotify: for each injected id it removes the entry from NotifyManager's
        /// private static _notifyMap, then destroys the handler this class created. Unlike
        /// ClearAndBaseQuests, it has no exception handling of its own.
        /// </summary>
        private void ClearAndResetNotifys()
        {
            if (_tempNotifys != null)
            {
                // The live notify map is fetched through reflection, because NotifyManager keeps
                // it in a non-public static field. The as cast yields null if the field is not a
                // Dictionary<int, BaseNotifyHandle>.
                var _notifyMap = ClassPrivateTool.GetStaticNoPublicField(typeof(NotifyManager), "_notifyMap") as System.Collections.Generic.Dictionary<int, BaseNotifyHandle>;
                foreach (var item in _tempNotifys)
                {
                    if (_notifyMap.ContainsKey(item.Key))
                    {
                        _notifyMap.Remove(item.Key);
                    }
                    // The injected handler is destroyed even when its key was no longer in the
                    // map, so each handler created by GetHotfixNotifys is destroyed exactly once
                    // here.
                    ClearNotifyEvent(item.Value);
                }
                // Nulling the field lets AddHotfixNotify inject a fresh set on a later call.
                _tempNotifys = null;
            }
        }

        /// <summary>
        /// Single place where notify handlers are destroyed. It is used both when a host handler is
        /// replaced and when injected handlers are torn down.
        /// </summary>
        private void ClearNotifyEvent(BaseNotifyHandle handle)
        {
            handle.Destroy();
        }

        public override void OnApplicationQuit()
        {
            // Destroys GameMain on quit. It does not clear the quest or notify collections the way
            // OnDestroy does.
            if (m_GameMain != null)
            {
                m_GameMain.Destroy();
            }
        }

        /// <summary>
        /// Returns null for every func name and argument list.
        /// </summary>
        public override object OnMono2GameDll(string func, params object[] data)
        {
            return null;
        }

        public override void SetChannelStatistics(System.Collections.Hashtable message)
        {
            Debug.Log("DLL Call:" + message);
        }

        /// <summary>
        /// Re-runs a subset of the initialisers that InitAppHandler also calls, covering quests,
        /// snow zone, pets, story, rank, arenas, friend team, invitation and ancient wars. It does
        /// not re-subscribe listeners or reapply the reflection patches.
        /// </summary>
        public override void WireBreakingAndReDrawing()
        {
            QuestProcessManager.Initialize();
            SnowZoneManager.Initialize();
            PetNewManager.Initialize();
            StoryManager.Initialize();
            RankSystemManager.Initialize();
            HotfixArenaManager.topArenaHandler.Initianize();
            FriendTeamManager.Initialize();
            HotfixArenaManager.newTeamArenaHandler.Initianize();
            InvitationManager.Init();
            AncientWarsManager.InitInfo();
            Debug.Log("DLL Call:WireBreakingAndReDrawing-------------------------------------------------------");
        }

        /// <summary>
        /// Main post-login setup. It overrides private name tables and tuning fields, initialises
        /// feature managers and fires initial requests, then subscribes this instance to
        /// NotifyManager and TimeManager. It can run more than once, so subscriptions use
        /// remove-then-add.
        /// </summary>
        public override void InitAppHandler(bool isInit)
        {
            HotfixFightWayType.SetGameplayDict();
            // Log output is turned on only when all three hold: a non-Windows platform, a debug
            // build flag, and a server id below 3000.
            if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor && VersionManager.isDebug && UserManager.serverId < 3000u)
            {
                LoggerManager.isShowLog = true;
            }
            IntroductionDefined.Instance();
            // These three prefs are forced to true on every call, whatever the user chose before.
            PrefsManager.SetBool("App.UserAgreement2", true);
            PrefsManager.SetBool("App.UserAgreement", true);
            PrefsManager.SetBool("App.AllowAutoLogin", true);
            Debug.Log("DLL Call:InitAppHandler-----------------------------------------------------------------");
            // Each of the three lookups below reads a private static Dictionary<byte, string>
            // through reflection and overwrites one entry. Unlike the ChatType and
            // ActivityClearType lookups further down, these are not null-checked before indexing.
            var _nameMap = ClassPrivateTool.GetStaticNoPublicField(typeof(EquipPart), "_nameMap") as System.Collections.Generic.Dictionary<byte, string>;
            _nameMap[6] = LangDefined.GetText("神器");

            var _nameMap2 = ClassPrivateTool.GetStaticNoPublicField(typeof(UnitProfession), "_nameMap") as System.Collections.Generic.Dictionary<byte, string>;
            _nameMap2[5] = LangDefined.GetText("治疗");

            var _nameMap3 = ClassPrivateTool.GetStaticNoPublicField(typeof(UnitCamp), "_nameMap") as System.Collections.Generic.Dictionary<byte, string>;
            _nameMap3[6] = "禅";


            // Assigns fixed background ids. ArenaMain and GuildHall share one value, and HeroList
            // and BagPanel share another.
            DynamicBgFixedId.ArenaMain = 1015u;
            DynamicBgFixedId.GuildHall = 1015u;
            DynamicBgFixedId.BaseActivity = 1016u;
            DynamicBgFixedId.HeroList = 1005u;
            DynamicBgFixedId.BagPanel = 1005u;
            FightUnitManager.BasicProportion = 0.65f;
            MainScenePanel.forwardWidth = 3060f;
            // Only indices 1 and 2 of the drag scale array are overwritten. Index 0 and any higher
            // entries keep their existing values.
            MainScenePanel._dragScale[1] = 0.85f;
            MainScenePanel._dragScale[2] = 0.7f;
            GachaResultPanel.TitleAnimTime = 0.8f;
            // Feature managers are initialised in this order. Some of them, such as PetNewManager,
            // SnowZoneManager, StoryManager and RankSystemManager, are also reinitialised by
            // WireBreakingAndReDrawing.
            AncientWarsManager.Init();
            PetNewManager.Initialize();
            SnowZoneManager.Initialize();
            SubscribeManager.Initialize();
            HotfixGuildManager.duplicateBossHandler.Initialize();
            StoryManager.Initialize();
            RankSystemManager.Initialize();
            AddressManager.Init();
            HomeworldManager.InitListen();
            InvitationManager.Init();
            // The apply-list request is sent right after InvitationManager.Init, so it goes out on
            // every InitAppHandler call.
            InvitationManager.ReqApplyList();
            HotfixArenaManager.topArenaHandler.Initianize();
            ActivitySelectGiftManager.Init();
            StrokeCatManager.RefCatStrokeInit();
            TaixuMirageManager.Init();
            FairArenaManager.Init();
            FriendTeamManager.Initialize();
            HotfixArenaManager.newTeamArenaHandler.Initianize();
            VirtualDreamlandTeamManager.Init();

            // Overwrites the display names of three guild roles in GuildRole's private static
            // dictionary. This lookup is not null-checked, so a missing field would throw here.
            var _dict = ClassPrivateTool.GetStaticNoPublicField(typeof(GuildRole), "_dict") as System.Collections.Generic.Dictionary<GuildRole, string>;
            _dict[GuildRole.Leader] = LangDefined.GetText("会长");
            _dict[GuildRole.ViceLeader] = LangDefined.GetText("副会长");
            _dict[GuildRole.Member] = LangDefined.GetText("会员");

            var instance = ProjectDefined.GetInstance();
            // The wedding chat cooldown is copied from the world chat cooldown, so both use the
            // same interval from then on.
            instance.chatWeddingCD = instance.chatWorldCD;
            var _dict2 = ClassPrivateTool.GetStaticNoPublicField(typeof(ChatType), "_dict") as System.Collections.Generic.Dictionary<ChatType, string>;
            // This lookup and the ActivityClearType one are applied only when reflection found a
            // dictionary of the expected type. Otherwise the step is skipped silently.
            if (_dict2 != null)
            {
                _dict2[ChatType.GuildBurningWar] = LangDefined.GetText("跨服");
                _dict2[ChatType.Horned] = LangDefined.GetText("小队");
                _dict2[ChatType.ReceiveHorned] = LangDefined.GetText("小队");
            }
            var _dict3 = ClassPrivateTool.GetStaticNoPublicField(typeof(ActivityClearType), "_dict") as System.Collections.Generic.Dictionary<byte, string>;
            if (_dict3 != null)
            {
                _dict3[0] = LangDefined.GetText("限购");
            }
            // A guide jump time of zero or below is replaced with 6 seconds. A positive configured
            // value is left as it is.
            if (FuncSpecialDefined.GetInstance().guideJumpTime <= 0f)
            {
                FuncSpecialDefined.GetInstance().guideJumpTime = 6f;
            }
            HotfixUserManager.ReqGetTopChampion();
            HotfixUserManager.SetItemTitle();
            TaiXuMirageMineManager.Initialize();
            ResearchExtendManager.Initialize();
            GearManager.ReqInit();
            // Sets the pay interval on ActivityPayInfoList to zero.
            Dalnoro.App.Activity.ActivityPayInfoList.PayInterval = 0;

            // Award 3007 is renamed only when its current name matches the exact string shown. Any
            // other name, or a missing definition, leaves it untouched, and the change is logged
            // as a warning.
            var awardDefinition = AwardDefined.GetInstance().GetAwardDefinition(3007u);
            if (awardDefinition != null && awardDefinition.name == "通行证+20级")
            {
                awardDefinition.name = "20级通行证等级";
                Debug.LogWarning("通行证+20级->20级通行证等级");
            }

            // All four throne managers are initialised. The split-server, six-throne and six-area
            // managers get false as their argument.
            ThroneNewManager.AllServerManager.Init();
            ThroneNewManager.SplitServerManager.Init(false);
            ThroneNewManager.SixThroneManager.Init(false);
            ThroneNewManager.SixAreaThroneManager.Init(false);
            // Replaces HeroUtil.heroShow with this list of stat keys, in this order.
            HeroUtil.heroShow = new string[]
            {
            "hp",
            "atk",
            "def",
            "speed",
            "skillAddInc",
            "hitInc",
            "blockInc",
            "critInc",
            "crit",
            "penInc",
            "immuneConInc",
            "damageSubInc",
            "holyInc",
            "buffHitAddInc",
            "cureAddInc",
            "damageAddInc",
            "pro1Inc",
            "pro2Inc",
            "pro3Inc",
            "pro4Inc",
            "pro5Inc",
            "restraintDamageAddInc",
            };

            // Runs the free gacha tick once now. The same call is repeated on every NotifyManager
            // new-init event and at the zero time reset.
            HotGachaManager.FreeTimeTick(0f);
            // Removing before adding keeps exactly one subscription even when InitAppHandler runs
            // again without a ReLogining in between.
            NotifyManager.OnNewInitEvent -= OnNewInitEvent;
            NotifyManager.OnNewInitEvent += OnNewInitEvent;
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            TimeManager.AddTimeResetListener(TimeResetListener);
            MonsterIntrudeManager.Init();
            HeroPathPVEManager.Init();
            HeroFetterManager.Init();
            OtherWorldManager.Init();
            PrivateChatManager.ReqInitInfo();
            // The farm info request goes out only when the HomeworldFarm function is unlocked by
            // LevelOpenVerify. TimeResetListener applies the same gate.
            if (LevelOpenVerify.IsOpen(FuncFixedId.HomeworldFarm))
            {
                HomeworldFarmManager.ReqInitInfo();
            }
            QuickButlerManager.Init();

            // The self-like request is skipped when HeroCommentManager.isReqLikeList is already
            // true. ReLogining calls HeroCommentManager.Clear before the next login.
            if (!HeroCommentManager.isReqLikeList) 
            {
                HeroCommentManager.ReqMySelfLike();
            }
            GuildWarNewManager.DelayRequestMirror();
            HeroLegendManager.Init(false);
        }

        /// <summary>
        /// Reacts only to TimeResetType.Zero and ignores other reset types. It refreshes the free
        /// gacha tick, requests farm info when the farm is unlocked, and requests monster-intrude
        /// info only when that function is both unlocked and reported open by its manager.
        /// </summary>
        private void TimeResetListener(TimeResetType obj)
        {
            if (obj == TimeResetType.Zero)
            {
                HotGachaManager.FreeTimeTick(0f);
                if (LevelOpenVerify.IsOpen(FuncFixedId.HomeworldFarm))
                {
                    HomeworldFarmManager.ReqInitInfo();
                }
                if (LevelOpenVerify.IsOpen(FuncFixedId.MonsterIntrude) && MonsterIntrudeManager.IsOpen())
                {
                    MonsterIntrudeManager.ReqSelfInfo(false);
                }
            }
        }

        /// <summary>
        /// Registered on NotifyManager.OnNewInitEvent in InitAppHandler and unregistered in
        /// ReLogining and OnDestroy. Its only job is to rerun the free gacha tick.
        /// </summary>
        private void OnNewInitEvent()
        {
            HotGachaManager.FreeTimeTick(0f);
        }

        /// <summary>
        /// Returns null for every type.
        /// </summary>
        public override IGameHotFixQuestProcessInterface GetQuestType(int type)
        {
            return null;
        }

        /// <summary>
        /// Maps a numeric quest type to a new quest process object and records each non-null result
        /// for cleanup in ClearAndBaseQuests. For example, type 87 creates a
        /// HeroCollectQuestProcess and appends it to _tempBaseQuests. Type 77 matches no branch and
        /// returns null, and nothing is recorded.
        /// </summary>
        public override BaseQuestProcess GetQuestProcess(int type)
        {
            if (_tempBaseQuests == null)
            {
                _tempBaseQuests = new System.Collections.Generic.List<BaseQuestProcess>();
            }
            BaseQuestProcess baseQuestProcess = null;
            if (type == 87)
            {
                baseQuestProcess = new HeroCollectQuestProcess();
            }
            else if (type == 86)
            {
                baseQuestProcess = new StrongestFightQuestProcess();
            }
            else if (type == 80)
            {
                baseQuestProcess = new CommunityResearchQuestProcess();
            }
            else if (type == 78)
            {
                baseQuestProcess = new VirtualFightLevelQuestProcess();
            }
            else if (type == 88)
            {
                baseQuestProcess = new GuildSiginInQuestProcess();
            }
            else if (type == 89)
            {
                baseQuestProcess = new GuildEliteActionQuestProcess();
            }
            else if (type == 90)
            {
                baseQuestProcess = new GuildDuplicateQuestProcess();
            }
            else if (type == 91)
            {
                baseQuestProcess = new DeadlyTrainFightQuestProcess();
            }
            else if (type == 92)
            {
                baseQuestProcess = new DailyChallengesFightQuestProcess();
            }
            else if (type == 93)
            {
                baseQuestProcess = new GuildDuplicateBuffQuestProcess();
            }
            else if (type == 94)
            {
                baseQuestProcess = new HeroPathChallengeQuestProcess();
            }
            else if (type == 95)
            {
                baseQuestProcess = new VirtualDreamlandQuestProcess();
            }
            else if (type == 79)
            {
                baseQuestProcess = new EquipMentLevelUpQuestProcess();
            }
            else if (type == 81)
            {
                baseQuestProcess = new ChipHeroQuestProcess();
            }
            else if (type == 82)
            {
                baseQuestProcess = new HeroWearEquipQuestProcess();
            }
            else if (type == 83)
            {
                baseQuestProcess = new HeroChangeQuestProcess();
            }
            else if (type == 84)
            {
                baseQuestProcess = new FuseHeroQuestProcess();
            }
            else if (type == 85)
            {
                baseQuestProcess = new DailyLivenessQuestProcess();
            }
            else if (type == 97)
            {
                baseQuestProcess = new InvitationQuestProcess();
            }
            else if (type == 75)
            {
                baseQuestProcess = new InviteMoneyQuestProcess();
            }
            else if (type == 98)
            {
                baseQuestProcess = new GachaAndGeneQuestProcess();
            }
            else if (type == 99)
            {
                baseQuestProcess = new ActivityTimeLimitBossDamageQuestProcess();
            }
            else if (type == 100)
            {
                baseQuestProcess = new AncientWarsSignQuestProcess();
            }
            else if (type == 101)
            {
                baseQuestProcess = new AncientWarsFightQuestProcess();
            }
            else if (type == 102)
            {
                baseQuestProcess = new AncientWarsOpenQuestProcess();
            }
            else if (type == 103)
            {
                baseQuestProcess = new AncientWarsHurtQuestProcess();
            }
            else if (type == 104)
            {
                baseQuestProcess = new AncientWarsBuffQuestProcess();
            }
            else if (type == 105)
            {
                baseQuestProcess = new AncientWarsMineQuestProcess();
            }
            else if (type == 106)
            {
                baseQuestProcess = new AncientWarsTotemsQuestProcess();
            }
            else if (type == 107)
            {
                baseQuestProcess = new AncientWarsMvpQuestProcess();
            }
            else if (type == 108)
            {
                baseQuestProcess = new AncientWarsRankQuestProcess();
            }
            else if (type == 109)
            {
                baseQuestProcess = new FriendTeamLivenessDayQuestProcess();
            }
            else if (type == 110)
            {
                // Types 110 through 113 each get a plain BaseQuestProcess, and types 121 and 122
                // both get a ThreeThroneQuestProcess. Every call still creates a new instance.
                baseQuestProcess = new BaseQuestProcess();
            }
            else if (type == 111)
            {
                baseQuestProcess = new BaseQuestProcess();
            }
            else if (type == 112)
            {
                baseQuestProcess = new BaseQuestProcess();
            }
            else if (type == 113)
            {
                baseQuestProcess = new BaseQuestProcess();
            }
            else if (type == 114)
            {
                baseQuestProcess = new HaveHeroByIdAndRankQuestProcess();
            }
            else if (type == 115)
            {
                baseQuestProcess = new HavePetByIdQuestProcess();
            }
            else if (type == 116)
            {
                baseQuestProcess = new PetFullByIdQuestProcess();
            }
            else if (type == 117)
            {
                baseQuestProcess = new TaixuMineTotalSlaveQuestProcess();
            }
            else if (type == 119)
            {
                baseQuestProcess = new TaixuMineTotalSaveQuestProcess();
            }
            else if (type == 118)
            {
                baseQuestProcess = new TaixuMineTotalEscapeQuestProcess();
            }
            else if (type == 120)
            {
                baseQuestProcess = new HeroPathPVEQuestProcess();
            }
            else if (type == 121)
            {
                baseQuestProcess = new ThreeThroneQuestProcess();
            }
            else if (type == 122)
            {
                baseQuestProcess = new ThreeThroneQuestProcess();
            }
            else if (type == 123)
            {
                baseQuestProcess = new GetHeroProcess();
            }
            else if (type == 36)
            {
                baseQuestProcess = new NewGetItemNumProcess();
            }
            else if (type == 76)
            {
                baseQuestProcess = new ActivityExtraQuestProcess();
            }
            else if (type == 127)
            {
                baseQuestProcess = new MonsterIntruJoinQuestProcess();
            }
            else if (type == 128)
            {
                baseQuestProcess = new MonsterIntruKillQuestProcess();
            }
            else if (type == 129)
            {
                baseQuestProcess = new GearJoinQuestProcess();
            }
            else if (type == 130)
            {
                baseQuestProcess = new GearScoreQuestProcess();
            }
            else if (type == 131)
            {
                baseQuestProcess = new AncientWarsJoinQuestProcess();
            }
            else if (type == 133)
            {
                baseQuestProcess = new SnowZoneFightLevelQuestProcess();
            }
            else if (type == 134)
            {
                baseQuestProcess = new SandGreenFightLevelQuestProcess();
            }
            else if (type == 135)
            {
                baseQuestProcess = new VirtualDreamTeamLevelQuestProcess();
            }
            else if (type == 136)
            {
                baseQuestProcess = new HeroLegendLevelQuestProcess();
            }
            else if (type == 137)
            {
                baseQuestProcess = new SeallandLevelQuestProcess();
            }
            else if (type == 138)
            {
                baseQuestProcess = new FairArenaRankLevelQuestProcess();
            }
            else if (type == 139)
            {
                baseQuestProcess = new TopArenaRankLevelQuestProcess();
            }
            else if (type == 140)
            {
                baseQuestProcess = new ThreeThroneRankQuestProcess();
            }
            else if (type == 141)
            {
                baseQuestProcess = new SixThroneRankQuestProcess();
            }
            else if (type == 10001)
            {
                baseQuestProcess = new SeniorGachaQuestProcess();
            }
            // Only created processes are recorded. The list keeps growing with each call until
            // ClearAndBaseQuests runs, so repeated calls for one type add several entries.
            if (baseQuestProcess != null)
            {
                _tempBaseQuests.Add(baseQuestProcess);
            }
            return baseQuestProcess;
        }

        /// <summary>
        /// Handles a panel jump for a few panel names. True means the jump was taken over here, and
        /// false leaves it to the caller. A null definition and any unlisted panel name return
        /// false.
        /// </summary>
        public override bool JumpToTranType(PanelGoToDefinition def)
        {
            if (def == null)
            {
                return false;
            }
            // The gacha activity branch applies only when the definition is an activity jump,
            // names ActivityGachaNewPanel and carries a non-empty activity type.
            if (def.isAvtivity && def.panelName == "ActivityGachaNewPanel" && !string.IsNullOrEmpty(def.activityType))
            {
                var activityListByType = ActivityManager.GetActivityListByType(def.activityType, true);
                ActivityInfo activityInfo = null;
                if (activityListByType != null)
                {
                    // The loop does not stop at the first match, so when several activities report
                    // Show, the last one in the list is opened.
                    for (int i = 0; i < activityListByType.Count; i++)
                    {
                        ActivityInfo activityInfo2 = activityListByType[i];
                        if (HotActivityManager.HotfixNotNarrowActivityOpenRange(activityInfo2.definition) == ActivityShowState.Show)
                        {
                            activityInfo = activityInfo2;
                        }
                    }
                }
                if (activityInfo != null)
                {
                    UIManager.ShowModule("ActivityGachaNewPanel", activityInfo);
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("活动未开启或已结束"), 1f);
                }
                // Returns true even when only the "not open" tip was shown, so the caller does not
                // try its own jump for this definition.
                return true;
            }
            // For Special, only a string[] parameter whose first element is "1" opens the throne
            // panel. Any other parameter falls through to the final return false.
            if (def.panelName == "Special")
            {
                var args = def.param as string[];
                if (args != null && args.Length != 0 && args[0] == "1")
                {
                    ThroneNewHelper.TryToOpenPanelByMainScene(true);
                    return true;
                }
            }
            else
            {
                if (def.panelName == HotfixUIModuleName.OtherWorldPanel)
                {
                    // Returns false while OtherWorldManager reports the feature closed. IsOpen is
                    // passed true.
                    if (!OtherWorldManager.IsOpen(true))
                    {
                        return false;
                    }
                    var nowDef = OtherWorldManager.GetNowDef();
                    // Up to and including the fight start time, the sign-up panel opens. After it,
                    // the main OtherWorld panel opens.
                    if (TimeManager.GetServerLocalDateTime() <= nowDef.fightStartTime)
                    {
                        UIManager.ShowModule(HotfixUIModuleName.OtherWorldSignPanel);
                    }
                    else
                    {
                        UIManager.ShowModule(HotfixUIModuleName.OtherWorldPanel);
                    }
                    return true;
                }
                if (def.panelName == "ShopNewPanel")
                {
                    // When the parameter is a non-empty string[], its first element is converted
                    // with ToByte and passed as the boxed panel argument. Otherwise the shop opens
                    // with no argument.
                    if (def.param is string[])
                    {
                        var shopArgs = def.param as string[];
                        if (shopArgs != null && shopArgs.Length != 0)
                        {
                            UIManager.ShowModule("ShopNewPanel", (object)shopArgs[0].ToByte());
                        }
                        else
                        {
                            UIManager.ShowModule("ShopNewPanel");
                        }
                    }
                    else
                    {
                        UIManager.ShowModule("ShopNewPanel");
                    }
                    return true;
                }
                if (def.panelName == "HeroMainPanel")
                {
                    if (def.param is string[])
                    {
                        var heroArgs = def.param as string[];
                        if (heroArgs != null && heroArgs.Length != 0)
                        {
                            // The first parameter is read as a unit id. An id of 0 or an id not
                            // found in HeroManager.heroStateList opens nothing.
                            var id = heroArgs[0].ToUInt32();
                            if (id != 0u)
                            {
                                var heroInfo = HeroManager.heroStateList.Find((HeroInfo p) => { return p.unitId == id; });
                                if (heroInfo != null)
                                {
                                    UIManager.ShowModule("HeroMainPanel", new object[]
                                    {
                                    (byte)0,
                                    heroInfo,
                                    null
                                    });
                                }
                            }
                        }
                    }
                    // Returns true whether or not a hero panel was actually shown, so the caller
                    // never handles HeroMainPanel itself.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the function guide for a guide id, or returns null for unknown ids. Some ids use
        /// a bare CommonFuncGuide, and others go through CreateGuide so an unset id is filled in
        /// and a checker and controller are attached.
        /// </summary>
        public override BaseFuncGuideGroup GetBaseFuncGuideGroup(uint id)
        {
            if (id == 518u)
            {
                return new CommonFuncGuide(518u);
            }
            if (id == 515u)
            {
                return new CommonFuncGuide(515u);
            }
            if (id == 517u)
            {
                return new CommonFuncGuide(517u);
            }
            if (id == 514u)
            {
                return new FightFuncGuide(514u);
            }
            if (id == 520u)
            {
                return new HeroPathFuncGuide(520u);
            }
            if (id == 516u)
            {
                return new CommonFuncGuide(516u);
            }
            if (id == 526u)
            {
                return new CommonFuncGuide(526u);
            }
            if (id == 527u)
            {
                return CreateGuide(new DeadlyTrainFuncGuide(527u), 527u);
            }
            if (id == 528u)
            {
                return new CommonFuncGuide(528u);
            }
            if (id == 529u)
            {
                return new CommonFuncGuide(529u);
            }
            if (id == 530u)
            {
                return new CommonFuncGuide(530u);
            }
            if (id == 531u)
            {
                return new CommonFuncGuide(531u);
            }
            if (id == 532u)
            {
                return new CommonFuncGuide(532u);
            }
            if (id == 533u)
            {
                return CreateGuide(new GetDuplicateAwardGuide(533u), 533u);
            }
            if (id == 534u)
            {
                return CreateGuide(new SnowZoneFuncGuide(534u), 534u);
            }
            if (id == 535u)
            {
                return new CommonFuncGuide(535u);
            }
            if (id == 510u)
            {
                // For id 510, the guide is swapped in place inside GuideManager's private
                // main-city list rather than returned. The method returns null either way, and
                // nothing is replaced if no entry with id 510 exists.
                var _mainCityFuncGuideMap = ClassPrivateTool.GetStaticNoPublicField(typeof(GuideManager), "_mainCityFuncGuideMap") as System.Collections.Generic.List<BaseFuncGuideGroup>;
                int index = _mainCityFuncGuideMap.FindIndex(p => p.id == 510u);
                if (index != -1)
                {
                    _mainCityFuncGuideMap[index] = CreateGuide(new HeroUpFuncGuide(510u), 510u);
                }
                return null;
            }
            if (id == 536u)
            {
                return CreateGuide(new PetFuncGuide(536u), 536u);
            }
            if (id == 537u)
            {
                return CreateGuide(new TaixuFuncGuide1(537u), 537u);
            }
            if (id == 539u)
            {
                return CreateGuide(new TaixuFuncGuide2(539u), 539u);
            }
            if (id == 540u)
            {
                return CreateGuide(new TaixuFuncGuide2(540u), 540u);
            }
            if (id == 541u)
            {
                return CreateGuide(new TaixuFuncGuide2(541u), 541u);
            }
            if (id == 538u)
            {
                return CreateGuide(new TaixuFightFuncGuide(538u), 538u);
            }
            if (id == 542u)
            {
                return CreateGuide(new FairArenaFuncGuide(542u), 542u);
            }
            if (id == 543u)
            {
                return CreateGuide(new GemStoneFuncGuide(543u), 543u);
            }
            if (id == 544u)
            {
                return CreateGuide(new AncientWarsFuncGuide(544u), 544u);
            }
            if (id == 545u)
            {
                return CreateGuide(new ActivityFreeItemGuide(545u), 545u);
            }
            if (id == 547u)
            {
                return CreateGuide(new GuaranteeFuncGuide(547u), 547u);
            }
            if (id == 546u)
            {
                return CreateGuide(new SandGreenGuide(546u), 546u);
            }
            if (id == 549u)
            {
                return CreateGuide(new HeroPathPVEGuide(549u), 549u);
            }
            if (id == 548u)
            {
                return CreateGuide(new SealLandHighFuncGuide(548u), 548u);
            }
            if (id == 550u)
            {
                return CreateGuide(new HeroFetterGuide(550u), 550u);
            }
            return null;
        }

        /// <summary>
        /// Completes a guide group whose id is still 0. It writes the private _id field of
        /// BaseFuncGuideGroup through reflection, then builds a GuideStartCheck and a
        /// GuideQueueController from that id. A guide with a non-zero id is returned unchanged.
        /// </summary>
        private static BaseFuncGuideGroup CreateGuide(BaseFuncGuideGroup heroUp, uint id)
        {
            if (heroUp.id == 0u)
            {
                // The id must be written first, because the checker and controller below are
                // constructed from heroUp.id.
                ClassPrivateTool.SetPrivateField(heroUp, "_id", id, typeof(BaseFuncGuideGroup));
                heroUp.checker = new GuideStartCheck(heroUp.id);
                heroUp.controller = new GuideQueueController(heroUp.id);
            }
            return heroUp;
        }

        public override void InitAppInvoke()
        {
        }

        public override void EnterMainSceneInvoke(bool isInit)
        {
        }

        public override BaseGuideCompleteCondition GetCompleteCondition(GuideCompleteDefinition type)
        {
            return null;
        }

        public override void AddHotfixFightScene(UnityEngine.GameObject go)
        {
        }

        public override void AddPreloadScene()
        {
        }

        /// <summary>
        /// Reports every scene type as a fight scene.
        /// </summary>
        public override bool IsFightScene(int type)
        {
            return true;
        }

        /// <summary>
        /// The activity hooks in this region forward straight to the hot-fix activity classes,
        /// passing the host's dictionaries on so they are filled in place.
        /// </summary>
        public override void ParseActivityConfig()
        {
            Dalnoro.Defined.Hotfix.HotfixActivityDefined.ParseActivityConfig();
        }

        public override void InitializeActivity(System.Collections.Generic.Dictionary<string, BaseActivityHandler> dict)
        {
            HotfixActivityManager.InitializeActivity(dict);
        }

        public override void InitializeActivityType(System.Collections.Generic.Dictionary<string, string> activityDict, System.Collections.Generic.Dictionary<string, string> unActivityDict)
        {
            HotfixActivityManager.InitializeActivityType(activityDict, unActivityDict);
        }

        public override void InitializeActivitySubType(System.Collections.Generic.Dictionary<string, string> typeDict)
        {
            HotfixActivityManager.InitializeActivitySubType(typeDict);
        }

        /// <summary>
        /// Assigns display names for fight-way ids through the dictionary indexer. Existing keys
        /// are overwritten instead of causing an error, and several ids share one name text.
        /// </summary>
        public override void InitializeFightWayType(System.Collections.Generic.Dictionary<int, string> nameDict)
        {
            nameDict[14] = LangDefined.GetText("武道联赛防守");
            nameDict[15] = LangDefined.GetText("武道联赛进攻");
            nameDict[22] = LangDefined.GetText("武道大会");
            nameDict[23] = LangDefined.GetText("武道试炼");
            nameDict[24] = LangDefined.GetText("武道试炼");
            nameDict[25] = LangDefined.GetText("武道试炼");
            nameDict[43] = LangDefined.GetText("武道巅峰一队");
            nameDict[37] = LangDefined.GetText("武道巅峰一队");
            nameDict[38] = LangDefined.GetText("武道巅峰二队");
            nameDict[39] = LangDefined.GetText("武道巅峰三队");
            nameDict[60] = LangDefined.GetText("武道大会");
            nameDict[61] = LangDefined.GetText("黄金矿场");
            nameDict[62] = LangDefined.GetText("黄金矿场");
            nameDict[55] = LangDefined.GetText("公会战");
            nameDict[81] = LangDefined.GetText("机关破阵一队");
            nameDict[82] = LangDefined.GetText("机关破阵二队");
            nameDict[81] = LangDefined.GetText("机关破阵三队");
        }

        /// <summary>
        /// Registers fight handlers by fight id with Dictionary.Add, which throws ArgumentException
        /// if the host dictionary already holds one of these keys. Several ids share a handler
        /// type, but each id gets its own instance.
        /// </summary>
        public override void InitFightHandler(System.Collections.Generic.Dictionary<int, FightHotfixHandler> handlers)
        {
            handlers.Add(32, new GuildEliteFightHandler());
            handlers.Add(103, new SnowZoneFightHandler());
            handlers.Add(107, new SnowZoneFightHandler());
            handlers.Add(40, new TopArenaFightHandler());
            handlers.Add(44, new TopArenaFightHandler());
            handlers.Add(37, new TopArenaFightHandler());
            handlers.Add(200, new TopArenaFightScoreVcrHandler());
            handlers.Add(45, new TaixuFightHandler());
            handlers.Add(50, new FairArenaFightHandler());
            handlers.Add(51, new FairArenaFightHandler());
            handlers.Add(57, new ActivityTimeLimitBossFightHandler());
            handlers.Add(104, new ActivityTimeLimitBossFightHandler());
            handlers.Add(56, new GuildWarNewFightHandler());
            handlers.Add(58, new AncientWarsFightHandler());
            handlers.Add(60, new NewTeamArenaFightHandler());
            handlers.Add(201, new NewTeamArenaVcrHandler());
            handlers.Add(61, new TaixuMineFightHandler());
            handlers.Add(62, new TaixuMineFightHandler());
            handlers.Add(63, new GemDupFightHandler());
            handlers.Add(64, new VirtualDreamlandTeamFightHandler());
            handlers.Add(108, new HeroPathPVEFightHandler());
            handlers.Add(202, new HeroLegendFightHandler());
            handlers.Add(65, new ThreeThroneFightHandler());
            handlers.Add(68, new ThreeThroneFightHandler());
            handlers.Add(71, new ThreeThroneFightHandler());
            handlers.Add(72, new ThreeThrone2FightHandler());
            handlers.Add(75, new ThreeThrone2FightHandler());
            handlers.Add(78, new ThreeThrone2FightHandler());
            handlers.Add(79, new MonsterIntrodeFightHandler());
            handlers.Add(80, new MonsterIntrodeWorldBossFightHandler());
            handlers.Add(81, new GearFightHandler());
            handlers.Add(84, new SixThroneFightHandler());
            handlers.Add(85, new SixThroneFightHandler());
            handlers.Add(86, new SixThroneFightHandler());
            handlers.Add(87, new SixThroneFightHandler());
            handlers.Add(88, new SixThroneFightHandler());
            handlers.Add(89, new SixThroneFightHandler());
            handlers.Add(90, new SixThroneAreaFightHandler());
            handlers.Add(91, new SixThroneAreaFightHandler());
            handlers.Add(92, new SixThroneAreaFightHandler());
            handlers.Add(93, new SixThroneAreaFightHandler());
            handlers.Add(94, new SixThroneAreaFightHandler());
            handlers.Add(95, new SixThroneAreaFightHandler());
            handlers.Add(109, new NewMysteryAppendFightHandler());
            handlers.Add(114, new ImmatorlArrayFightHandler());
            handlers.Add(115, new ImmatorlArrayFightHandler());
            handlers.Add(203, new ImmatorlArrayVcrHandler());
            handlers.Add(118, new OtherWorldFightHandler());
            handlers.Add(204, new FightPlayFightHandler());
        }

        /// <summary>
        /// Injects hot-fix notify handlers into the host dictionary on the first call only, while
        /// _tempNotifys is null. An existing handler under the same id is destroyed and removed
        /// before the new one is added. Afterwards, entry 38 is rebuilt by RemoveNotifyParam.
        /// </summary>
        public override void AddHotfixNotify(System.Collections.Generic.Dictionary<int, BaseNotifyHandle> dict)
        {
            if (_tempNotifys == null)
            {
                _tempNotifys = GetHotfixNotifys();
                foreach (var item in _tempNotifys)
                {
                    if (dict.ContainsKey(item.Key))
                    {
                        var handle = dict[item.Key];
                        ClearNotifyEvent(handle);
                        dict.Remove(item.Key);
                    }
                    dict.Add(item.Key, item.Value);
                }
                // Runs only on the injecting call, after all replacements, so the rebuilt id 38
                // handler sees the final dictionary.
                RemoveNotifyParam(dict);
            }
        }

        /// <summary>
        /// Replaces the handler for notify 38 with a MultiMessageNotifyHandle, whose id list starts
        /// with 38 and holds one slot per guild center type. Type 1 maps to 39, 2 to 81 and 3 to
        /// 98, and any other type leaves its slot at 0. For example, guild types [1, 3] give [38,
        /// 39, 98]. Nothing changes if id 38 is absent or the type list is null or empty.
        /// </summary>
        private void RemoveNotifyParam(System.Collections.Generic.Dictionary<int, BaseNotifyHandle> notifys)
        {
            if (notifys == null)
            {
                return;
            }
            if (notifys.ContainsKey(38))
            {
                var guildTypes = CenterType.GetList(CenterType.Guild);
                if (guildTypes == null || guildTypes.Length == 0)
                {
                    return;
                }
                var notifyIds = new int[guildTypes.Length + 1];
                notifyIds[0] = 38;
                for (int i = 0; i < guildTypes.Length; i++)
                {
                    var b = guildTypes[i];
                    switch (b)
                    {
                        case 1:
                            {
                                notifyIds[i + 1] = 39;
                                continue;
                            }
                        case 2:
                            {
                                notifyIds[i + 1] = 81;
                                continue;
                            }
                        // Case 3 breaks out of the switch to reach the assignment of 98 below.
                        // Cases 1, 2 and default continue the loop and skip that line.
                        case 3:
                            break;
                        default:
                            continue;
                    }
                    notifyIds[i + 1] = 98;
                }
                notifys[38] = new MultiMessageNotifyHandle(notifyIds);
            }
        }

        /// <summary>
        /// Builds a new dictionary of notify handlers keyed by notify id. Every key, including
        /// those added in the loop from HotfixNotifyType.CycleMainArray, must be unique, because
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, BaseNotifyHandle> GetHotfixNotifys()
        {
            var notifys = new System.Collections.Generic.Dictionary<int, BaseNotifyHandle>();
            notifys.Add(232, new ActivitySevenDayLoginNotifyHandler(232));
            notifys.Add(10006, new ActivityNoviceSubNotifyHandler(10006));
            notifys.Add(10031, new ActivityNoviceSevenNotifyHandler(10031));
            notifys.Add(10033, new ActivityNoviceSevenNotifyHandler(10033));
            notifys.Add(10034, new ActivityNoviceSevenNotifyHandler(10034));
            notifys.Add(10035, new ActivityNoviceSevenNotifyHandler(10035));
            notifys.Add(10032, new ActivityNoviceSevenNotifyHandler(10032));
            notifys.Add(20001, new GuildEliteNotifyHandler(20001));

            notifys.Add(10042, new GuildDuplicateBossNotifyHandler(10042));
            notifys.Add(10050, new GuildTaskNotifyHandler(10050));
            // A MultiMessageNotifyHandle entry lists its own id first, followed by the ids it
            // groups. For example, entry 181 groups 20001, 180, 113, 10042, 10050, 10078, 10080
            // and 10079.
            notifys.Add(181, new MultiMessageNotifyHandle(new int[]
            {
            181,
            20001,
            180,
            113,
            10042,
            10050,
            10078,
            10080,
            10079
            }));
            notifys.Add(10101, new ActivityDailyShopNotifyHandler(10101));
            notifys.Add(10009, new ActivityDailyGiftPileNotifyHandler());
            notifys.Add(10102, new ActivityValueGiftbagNotifyHandler());
            notifys.Add(10030, new ActivityFundLevelNotifyHandler(10030));
            notifys.Add(10036, new FirstPayNotifyHandler(10036));
            notifys.Add(10037, new ActivityMultiNotifyHandle(10037));
            notifys.Add(10038, new ActivityDailyPayNotifyHandler(10038));
            notifys.Add(10039, new HeroIntroNotifyHandler(10039));
            notifys.Add(10040, new ActivityWeekCardNotifyHandler(10040));
            notifys.Add(10041, new StroyNotifyHandler(10041));
            notifys.Add(233, new ActivityGachaFreeNotifyHandler(233));
            notifys.Add(10019, new NewMailNotifyHandle(10019));
            notifys.Add(10020, new NewMailNotifyHandle(10020));
            notifys.Add(1, new MultiMessageNotifyHandle(new int[]
            {
            1,
            10020,
            7,
            8,
            10019
            }));
            notifys.Add(10065, new ActivityScratchCardNotifyHandler(10065));
            notifys.Add(10043, new RankSystemLikeNotifyHandler(10043));
            notifys.Add(10044, new RankSystemHasRewardNotifyHandler(10044));
            notifys.Add(10045, new MultiMessageNotifyHandle(new int[]
            {
            10045,
            10044,
            10043
            }));
            notifys.Add(10048, new RankSystemHasRewardAndLikeNotifyHandler(10048));
            notifys.Add(10054, new NewRankSystemHasRewardAndLikeNotifyHandler(10054));
            notifys.Add(10046, new PetActiveCanAwardNotifyHandler(10046));
            notifys.Add(10049, new ActivityMultiNotifyHandle(10049));
            notifys.Add(10047, new ActivityGoldenEggsNotifyHandler(10047));
            notifys.Add(10062, new MultiMessageNotifyHandle(new int[]
            {
            10062,
            10063,
            10051,
            10070
            }));
            notifys.Add(10063, new TopArenaHasSelfMatchNotifyHandler(10063));
            notifys.Add(10051, new TopArenaMainEnterNotifyHandler(10051));
            notifys.Add(10070, new TopArenaFreeChallageNotifyHandler(10070));
            notifys.Add(10052, new TopArenaDailyPrizeNotifyHandler(10052));
            notifys.Add(10055, new InvitationTaskNotifyHandler(10055));
            notifys.Add(10056, new InvitationAwardNotifyHandler(10056));
            notifys.Add(10058, new InvitationApplyNotifyHandler(10058));
            notifys.Add(10057, new MultiMessageNotifyHandle(new int[]
            {
            10057,
            10055,
            10056,
            10058
            }));
            notifys.Add(10064, new EveryDayChanllegeNotifyHandler(10064));
            notifys.Add(10060, new FreeGachaByActivityNotifyHandler(10060));
            notifys.Add(10061, new MultiMessageNotifyHandle(new int[]
            {
            10061,
            10060,
            100
            }));
            notifys.Add(10066, new ActivityMultiNotifyHandle(10066));
            notifys.Add(10067, new ActivityHeroPairNotifyHandler(10067));
            notifys.Add(10059, new ActivitySmallGameNotifyHandler(10059));
            notifys.Add(10068, new ActivityMonsterNotifyHandler(10068));
            notifys.Add(10069, new ActivityPilePrizeSolitaryNotifyHandler(10069));
            notifys.Add(10074, new MultiMessageNotifyHandle(new int[]
            {
            10074,
            10071,
            10073,
            10126
            }));
            notifys.Add(10071, new TaixuMiragePorpNotifyHandler(10071));
            notifys.Add(10073, new TaixuMirageAlchemyNotifyHandler(10073));
            notifys.Add(10126, new TaixuMirageFightChanceNotifyHandler(10126));
            notifys.Add(10072, new FairArenaFirstNotifyHandler(10072));
            notifys.Add(10121, new HeroLegendNotifyHandler(10121));
            notifys.Add(10075, new ActivityBigMonoNotifyHandler(10075));
            notifys.Add(10076, new BagGemstonelHandler(10076));
            notifys.Add(10077, new ActivityTimeLimitBossNotifyHandler(10077));
            notifys.Add(10081, new MultiMessageNotifyHandle(new int[]
            {
            10081,
            10078,
            10080,
            10079
            }));
            notifys.Add(10078, new GuildWarNewCanFightNotifyHandler(10078));
            notifys.Add(10080, new GuildWarNewMasterClickNotifyHandler(10080));
            notifys.Add(10079, new GuildWarNewNoSignInNotifyHandler(10079));
            notifys.Add(10085, new MultiMessageNotifyHandle(new int[]
            {
            10085,
            10082,
            10083,
            10084
            }));
            notifys.Add(10082, new AncientWarsTaskNotifyHandler(10082));
            notifys.Add(10083, new AncientWarsAwardNotifyHandler(10083));
            notifys.Add(10084, new AncientWarsSignNotifyHandler(10084));
            notifys.Add(10086, new FriendTeamInviteListNotifyHandler(10086));
            notifys.Add(10092, new FriendTeamTaskLivenessAwardNotifyHandler(10092));
            notifys.Add(10093, new FriendTeamTaskCanGetNotifyHandler(10093));
            notifys.Add(10090, new FriendTeamPrivilegeTaskCanGetNotifyHandler(10090));
            notifys.Add(10091, new MultiMessageNotifyHandle(new int[]
            {
            10091,
            10092,
            10093
            }));
            notifys.Add(10087, new ActivityLoginBlessNotifyHandler(10087));
            notifys.Add(10089, new MultiMessageNotifyHandle(new int[]
            {
            10089,
            10088,
            10039
            }));
            notifys.Add(10088, new HeroEquipNotifyHandler(10088));
            notifys.Add(10094, new NewTeamArenaFightNotifyHandler(10094));
            notifys.Add(10098, new TaixuMineGetNotifyHandler(10098));
            notifys.Add(10096, new UnGetMedalTaskHandle(10096));
            // Grouped ids can themselves be groups: entry 5 includes 10091, which is its own
            // multi-message entry for 10092 and 10093.
            notifys.Add(5, new MultiMessageNotifyHandle(new int[]
            {
            5,
            3,
            4,
            10091,
            10096
            }));
            notifys.Add(10097, new ActivityShopFreeNotifyHandler(10097));
            notifys.Add(10099, new ActivityLoveGiftNotifyHandler(10099));
            notifys.Add(10103, new PetDependentsOpenNotifyHandler(10103));
            notifys.Add(10104, new MultiMessageNotifyHandle(new int[]
            {
            10104,
            10103,
            10046
            }));
            notifys.Add(10105, new FriendTeamApplyNotifyHandler(10105));
            notifys.Add(10106, new ChampionClickNotifyHandle(10106));
            notifys.Add(10095, new MultiMessageNotifyHandle(new int[]
            {
            10095,
            10094,
            10070,
            10106
            }));
            notifys.Add(10107, new HomewordCoinNotifyHandler(10107));
            notifys.Add(10111, new FaerisFarmNotifyHandler(10111));
            notifys.Add(10108, new ThreeThroneNotifyHander(10108));
            notifys.Add(10113, new ActivityGrainNotifyHandler(10113));
            notifys.Add(10114, new ActivityTreasuryNotifyHandler(10114));
            notifys.Add(10122, new ActivityCrazyGachaNotifyHandler(10122));
            notifys.Add(10123, new ActivitySeverPilePrizeNotifyHandler(10123));
            notifys.Add(10115, new ActivityTourNotifyHandler(10115));
            notifys.Add(10116, new ActivityShopCatNotifyHandler(10116));
            notifys.Add(10112, new ActivityHeroModelNotifyHandler(10112));
            notifys.Add(10127, new ActivityLotteryNotifyHandler(10127));
            notifys.Add(10129, new ActivityRouletteNewNotifyHandler(10129));
            // Each id in CycleMainArray gets its own ActivityMultiNotifyHandle. None of them may
            // match a key added above, or the Add call throws.
            for (var index = 0; index < HotfixNotifyType.CycleMainArray.Length; index++)
            {
                var item = HotfixNotifyType.CycleMainArray[index];
                notifys.Add(item, new ActivityMultiNotifyHandle(item));
            }
            notifys.Add(10109, new CanActiveHeroFetterNotifyHandler(10109));
            notifys.Add(10110, new MultiMessageNotifyHandle(new int[]
            {
            10110,
            10107,
            10109,
            10111
            }));
            notifys.Add(10117, new SnowZoneNotifyHandler(10117));
            notifys.Add(10118, new VirtualDreamlandNotifyHandler(10118));
            notifys.Add(10119, new DeadlyTrainNotifyHandler(10119));
            notifys.Add(10120, new MultiMessageNotifyHandle(new int[]
            {
            10120,
            10119,
            162
            }));
            notifys.Add(10124, new ActivityCharGuessNotifyHandler(10124));
            notifys.Add(10125, new OtherWorldNotifyHandler(10125));
            notifys.Add(20000, new AllShowNotifyHandler(20000));
            return notifys;
        }

        /// <summary>
        /// Prepares for a new login. It detaches the time-reset and new-init listeners, then
        /// resets, clears or re-logins each feature manager and clears several static fields. The
        /// listeners stay detached until InitAppHandler runs again.
        /// </summary>
        public override void ReLogining()
        {
            HotfixRankManager.Clear();
            TimeManager.RemoveTimeResetListener(TimeResetListener);
            NotifyManager.OnNewInitEvent -= OnNewInitEvent;
            HotItemManager.Relogining();
            HotfixGuildManager.duplicateBossHandler.ReLogining();
            SnowZoneManager.ReLogining();
            HomeworldManager.ReLogining();
            InvitationManager.ReLogining();
            GuildQuestManager.ReLogining();
            PetNewManager.ReLogining();
            HeroPathDreamManager.Reset();
            HotFormationHandler.RemoveEvent();
            RankSystemManager.Reset();
            HotfixArenaManager.topArenaHandler.Reset();
            HotfixArenaManager.newTeamArenaHandler.Reset();
            HotfixVcrManager.Reset();
            TaixuMirageManager.ReLogining();
            // Resets the stored last mail time to DateTime.MinValue, so any real time compares as
            // later.
            HotGuildManager.lastMailTime = DateTime.MinValue;
            HotHeroPathManager.ReLogining();
            FairArenaManager.ReLogining();
            HotfixUserManager.ReLogining();
            HotfixGuildManager.redPackeHandler.ReLogining();
            AncientWarsManager.ReLogining();
            HotfixHeroPathDreamManager.autoHandler.Stop();
            FriendTeamManager.Reset();
            TaiXuMirageMineManager.Reset();
            HotHeroManager.unitRankDict.Clear();
            StrokeCatManager.Relogining();
            VirtualDreamlandTeamManager.ReLogining();
            HeroCommentManager.Clear();
            PetNewManager.Reset();
            ThroneNewManager.AllServerManager.Clear();
            ThroneNewManager.SplitServerManager.Clear();
            ThroneNewManager.SixThroneManager.Clear();
            ThroneNewManager.SixAreaThroneManager.Clear();
            HotFightSettingHandler.Clear();
            HeroPathPVEManager.Clear();
            HeroFetterManager.Clear();
            HomeworldFarmManager.Clear();
            GearManager.LoginOut();
            MonsterIntrudeManager.Clear();
            ServicePushActivityChangeHandler.ClearAll();
            NewMysteryAppendManager.Clear();
            // Static flags and references are set back to their starting values: the activity
            // buttons open, no cached skill info, no socket callback, and expiration display off.
            HotToolActivityButtons.isOpen = true;
            HotFightSceneHandler.skillInfo = null;
            PlayerLogManager.Clear();
            HeroLegendManager.Clear();
            ImmortalArrayManager.Clear();
            HotQuestProcessManager.Clear();
            HotfixGuildManager.Clear();
            HotSocketConnection.callBack = null;
            OtherWorldManager.ReLogining();
            HotItemManager.isShowExpiration = false;
            PrivateChatManager.ReLogining();
            HotAdventureHandler.ReLogining();
        }

        /// <summary>
        /// Returns false for every fight info.
        /// </summary>
        public override bool SceneChangeJump(SceneFightInfo fightInfo)
        {
            return false;
        }

        /// <summary>
        /// Raised at the end of Start, including when its first-run try block failed. No code here
        /// ever resets it to false.
        /// </summary>
        public static bool isStart1 = false;

        public static string dll_version = "0.6.x";
    }
}

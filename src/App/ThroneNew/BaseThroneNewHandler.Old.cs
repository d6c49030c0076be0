/*
 * Extension methods on the throne handlers that ask the server for a throne fight or a cooldown
 * reset, then build the local result from the reply. ReqEnterFightOld picks one of four fight
 * requests by the handler's runtime type. Each fight request checks the handler state, opens
 * item-gain collection and a look-fight marker, and puts two error codes on the socket ignore list
 * before sending. Its success or failure callback then fills handler.resultTemp, shows or replays
 * the fight, and undoes that setup. The cooldown helpers read handler._totalCd and
 * handler._lastFightTime, and the refresh requests zero both on success.
 */
using System;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Arena;
using Dalnoro.App.Scene;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.App.Award;
using Dalnoro.App.ThroneNew;
using Dalnoro.Defined;
using Dalnoro.App.Guide;
using Dalnoro.App.Util;

namespace Dalnoro.App.ThroneNew
{
    public static class OldThroneAdropter
    {
        public static bool All_Three_UseOld;
        public static bool Split_Three_UseOld;
        public static bool All_Six_UseOld;
        public static bool Split_Six_UseOld;

        /// <summary>
        /// Builds a display profile for a robot opponent: level 99, the project's default head,
        /// border, title and skin ids, and an honor id of "0". The nickname is filled only if the
        /// freshly built UserInfo has a null or empty nickName. It then comes from the level
        /// definition keyed by the first two entries of Throne_robotId; if no definition exists,
        /// the nickname stays as constructed.
        /// </summary>
        public static UserInfo GetRobotInfo(this BaseThroneNewHandler handler)
        {
            UserInfo item = new UserInfo();
            item.level = 99;
            item.headId = ProjectDefined.GetInstance().headImgId;
            item.headBorderId = ProjectDefined.GetInstance().headBorderId;
            item.passHotData["TitleId"] = ProjectDefined.GetInstance().titleId.ToString();
            item.passHotData["HonorId"] = 0.ToString();
            item.passHotData["ShowSkinId"] = HotProjectDefined.modelId.ToString();
            if (string.IsNullOrEmpty(item.nickName))
            {
                // Indexes Throne_robotId at 0 and 1, so the array must hold at least two entries.
                LevelDefinition levelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(handler.Throne_robotId[0], handler.Throne_robotId[1]);
                if (levelDefinition != null)
                {
                    item.nickName = levelDefinition.name;
                }
            }
            return item;
        }

        /// <summary>
        /// True only while a full cooldown is running: _totalCd must reach Throne_maxchallengeCd,
        /// and the seconds since _lastFightTime must not yet exceed _totalCd. Example: max 600,
        /// _totalCd 700, 650 s elapsed gives true; 800 s elapsed gives false; _totalCd 500 gives
        /// false at any elapsed time.
        /// </summary>
        public static bool IsColding(this BaseThroneNewHandler handler)
        {
            if (handler._totalCd >= (long)handler.Throne_maxchallengeCd)
            {
                if (handler._totalCd < (TimeManager.GetServerLocalDateTime() - handler._lastFightTime).TotalSeconds)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Seconds of cooldown left, clamped at zero. Example: _totalCd 700 with 650 s elapsed
        /// gives 50; with 800 s elapsed it gives -100, which is returned as 0.
        /// </summary>
        public static double GetShowColdingTime(this BaseThroneNewHandler handler)
        {
            double leftSeconds = (double)handler._totalCd - (TimeManager.GetServerLocalDateTime() - handler._lastFightTime).TotalSeconds;
            if (leftSeconds < 0.0)
            {
                return 0.0;
            }
            return leftSeconds;
        }

        /// <summary>
        /// The four type checks are independent ifs, not else-ifs, so every matching test sends its
        /// own request. A handler of none of the four types does nothing.
        /// </summary>
        public static void ReqEnterFightOld(this BaseThroneNewHandler handler, uint pos, bool isSkip)
        {
            if (handler is ThreeThroneNewAllHandler)
            {
                ReqEnterFightOldThreeAll((ThreeThroneNewAllHandler)handler, pos, isSkip);
            }
            if (handler is ThreeThroneNewSplitHandler)
            {
                ReqEnterFightOldThreeSplit((ThreeThroneNewSplitHandler)handler, pos, isSkip);
            }
            if (handler is SixThroneNewAllHandler)
            {
                ReqEnterFightOldSixAll((SixThroneNewAllHandler)handler, pos, isSkip);
            }
            if (handler is SixThroneNewAreaHandler)
            {
                ReqEnterFightOldSixArea((SixThroneNewAreaHandler)handler, pos, isSkip);
            }
        }

        /// <summary>
        /// Sends message "c4322" with the chosen Pos and does nothing unless GetState() returns 3.
        /// The fight setup made here is undone in whichever callback SendAsyncDiscRetry invokes.
        /// </summary>
        public static void ReqEnterFightOldThreeAll(this ThreeThroneNewAllHandler handler, uint Pos, bool isSkipFight)
        {
            if (handler.GetState() != 3)
            {
                return;
            }
            // OpenGet starts the item collection that GetAllList reads back on success and Clear
            // discards on failure. AddLookFight is paired with RemoveLookFight on the skip and
            // failure paths.
            PropertyManager.OpenGet();
            FightManager.AddLookFight();
            // Success callback: reads the win flag, builds the scene info and a fresh resultTemp,
            // copies the collected drops, then either shows the result panel or replays the fight
            // before dispatching the event.
            Action<SpRpcResult> action = delegate (SpRpcResult result)
            {
                bool isWin = false;
                // A reply without an IsWin entry counts as a loss.
                if (result.Data[(object)"IsWin"] != null)
                {
                    isWin = result.Data[(object)"IsWin"].AsBoolean();
                }
                SceneFightInfo sceneFightInfo = new SceneFightInfo();
                // The scene comes from FightManager.tempFightParam, which must already be set when
                // the reply arrives.
                sceneFightInfo.sceneDef = FightManager.tempFightParam.sceneDef;
                handler.resultTemp = new Dalnoro.App.Duplicate.BattleResultInfo();
                handler.resultTemp.isWin = isWin;
                handler.resultTemp.isSkipFight = isSkipFight;
                // YuQing sets annulus 5 and ShangQing sets 3, each with the first entry of its
                // fight-way array. TaiQing sets only the fight way, so annulus keeps its default.
                // A Pos matching none of the three leaves fightWayType at its default, and that
                // default is what goes into sceneType.
                if (Pos == ThroneNewManager.YuQing)
                {
                    sceneFightInfo.annulus = 5;
                    sceneFightInfo.fightWayType = handler.FightWayType_A_YuQin[0];
                }
                else if (Pos == ThroneNewManager.ShangQing)
                {
                    sceneFightInfo.annulus = 3;
                    sceneFightInfo.fightWayType = handler.FightWayType_B_ShangQin[0];
                }
                else if (Pos == ThroneNewManager.TaiQing)
                {
                    sceneFightInfo.fightWayType = handler.FightWayType_C_TaiQin;
                }
                // The fight-way value is narrowed to a byte before being stored as the result's
                // scene type.
                handler.resultTemp.sceneType = (byte)sceneFightInfo.fightWayType;
                // Each collected item becomes one drop entry in order, with its count narrowed to
                // int. A null or empty list leaves drops empty.
                var allList = PropertyManager.GetAllList();
                if (allList != null && allList.Count > 0)
                {
                    for (int i = 0; i < allList.Count; i++)
                    {
                        DuplicateDropBoxInfo duplicateDropBoxInfo = new DuplicateDropBoxInfo();
                        ItemGetInfo itemGetInfo = allList[i];
                        duplicateDropBoxInfo.count = (int)itemGetInfo.count;
                        duplicateDropBoxInfo.id = itemGetInfo.id;
                        duplicateDropBoxInfo.propertyType = itemGetInfo.type;
                        handler.resultTemp.drops.Add(duplicateDropBoxInfo);
                    }
                }
                // Player and opponent cards are attached only when nothing dropped; both use score
                // -1 and offsetScore 0.
                if (handler.resultTemp.drops.Count == 0)
                {
                    handler.resultTemp.myInfo = new ArenaRecordInfo
                    {
                        nickName = UserManager.nickname,
                        headImgId = UserManager.HeadImgId,
                        headBorder = UserManager.HeadBorderId,
                        headPath = UserManager.headPath,
                        score = -1,
                        offsetScore = 0
                    };
                }
                // The opponent card also needs fightOtherInfo to be set; otherwise only the player
                // card is filled.
                if (handler.fightOtherInfo != null && handler.resultTemp.drops.Count == 0)
                {
                    handler.resultTemp.otherInfo = new ArenaRecordInfo
                    {
                        nickName = handler.fightOtherInfo.nickName,
                        headImgId = handler.fightOtherInfo.headId,
                        headBorder = handler.fightOtherInfo.headBorderId,
                        headPath = handler.fightOtherInfo.headPath,
                        score = -1,
                        offsetScore = 0
                    };
                }
                // When skipping, the result panel's annulus is set before the panel opens. The
                // look-fight marker is removed here because LookFight is never called, and the two
                // setup panels are hidden. Otherwise LookFight plays the scene.
                if (isSkipFight)
                {
                    HotAdventureResultPanel.SetTempAnnulus(sceneFightInfo);
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", handler.resultTemp);
                    UIManager.HideModule("FightSettingPanel2", true);
                    UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                }
                else
                {
                    FightManager.LookFight(sceneFightInfo);
                }
                // Dispatched after the UI step on both paths, with Pos cast to int.
                handler.DispatchEnterFight((int)Pos, isWin);
                // On success both codes are taken off the ignore list again.
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
            };
            // Failure callback: undoes the look-fight marker, collected items and ignore codes
            // first. Error 2270 then raises the enter-fight error event for Pos, and 1848 shows a
            // localized tip for one second. Any other error gets only the cleanup.
            Action<SpRpcResult> action2 = delegate (SpRpcResult result)
            {
                FightManager.RemoveLookFight();
                PropertyManager.Clear();
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
                if (result.Error == 2270)
                {
                    handler.DispatchEnterFightErro((int)Pos);
                }
                else if (result.Error == 1848)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不满足挑战条件"), 1f);
                }
            };
            // Both codes are registered before the send and removed in each callback, so the
            // ignore lasts only for this request's round trip.
            SocketConnection.AddIgnoreError(1848);
            SocketConnection.AddIgnoreError(2270);
            SocketConnection.SendAsyncDiscRetry("c4322", new SpTable(new object[]
            {
                "Pos",
                Pos
            }), action, action2);
        }

        /// <summary>
        /// Same flow as the three-throne all-area request, but sends "c4331" and reads this
        /// handler's own fight-way fields.
        /// </summary>
        public static void ReqEnterFightOldThreeSplit(this ThreeThroneNewSplitHandler handler, uint Pos, bool isSkipFight)
        {
            if (handler.GetState() != 3)
            {
                return;
            }
            PropertyManager.OpenGet();
            FightManager.AddLookFight();
            Action<SpRpcResult> action = delegate (SpRpcResult result)
            {
                bool isWin = false;
                if (result.Data[(object)"IsWin"] != null)
                {
                    isWin = result.Data[(object)"IsWin"].AsBoolean();
                }
                
                // From here the reply handling matches ReqEnterFightOldThreeAll: same Pos mapping,
                // drop copy and result cards.
                SceneFightInfo sceneFightInfo = new SceneFightInfo();
                sceneFightInfo.sceneDef = FightManager.tempFightParam.sceneDef;
                handler.resultTemp = new Dalnoro.App.Duplicate.BattleResultInfo();
                handler.resultTemp.isWin = isWin;
                handler.resultTemp.isSkipFight = isSkipFight;
                if (Pos == ThroneNewManager.YuQing)
                {
                    sceneFightInfo.annulus = 5;
                    sceneFightInfo.fightWayType = handler.FightWayType_A_YuQin[0];
                }
                else if (Pos == ThroneNewManager.ShangQing)
                {
                    sceneFightInfo.annulus = 3;
                    sceneFightInfo.fightWayType = handler.FightWayType_B_ShangQin[0];
                }
                else if (Pos == ThroneNewManager.TaiQing)
                {
                    sceneFightInfo.fightWayType = handler.FightWayType_C_TaiQin;
                }
                handler.resultTemp.sceneType = (byte)sceneFightInfo.fightWayType;
                var allList = PropertyManager.GetAllList();
                if (allList != null && allList.Count > 0)
                {
                    for (int i = 0; i < allList.Count; i++)
                    {
                        DuplicateDropBoxInfo duplicateDropBoxInfo = new DuplicateDropBoxInfo();
                        ItemGetInfo itemGetInfo = allList[i];
                        duplicateDropBoxInfo.count = (int)itemGetInfo.count;
                        duplicateDropBoxInfo.id = itemGetInfo.id;
                        duplicateDropBoxInfo.propertyType = itemGetInfo.type;
                        handler.resultTemp.drops.Add(duplicateDropBoxInfo);
                    }
                }
                if (handler.resultTemp.drops.Count == 0)
                {
                    handler.resultTemp.myInfo = new ArenaRecordInfo
                    {
                        nickName = UserManager.nickname,
                        headImgId = UserManager.HeadImgId,
                        headBorder = UserManager.HeadBorderId,
                        headPath = UserManager.headPath,
                        score = -1,
                        offsetScore = 0
                    };
                }
                if (handler.fightOtherInfo != null && handler.resultTemp.drops.Count == 0)
                {
                    handler.resultTemp.otherInfo = new ArenaRecordInfo
                    {
                        nickName = handler.fightOtherInfo.nickName,
                        headImgId = handler.fightOtherInfo.headId,
                        headBorder = handler.fightOtherInfo.headBorderId,
                        headPath = handler.fightOtherInfo.headPath,
                        score = -1,
                        offsetScore = 0
                    };
                }
                if (isSkipFight)
                {
                    // As in the all-area version, the annulus chosen for Pos is handed to the
                    // result panel before it opens.
                    HotAdventureResultPanel.SetTempAnnulus(sceneFightInfo);
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", handler.resultTemp);
                    UIManager.HideModule("FightSettingPanel2", true);
                    UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                }
                else
                {
                    FightManager.LookFight(sceneFightInfo);
                }
                handler.DispatchEnterFight((int)Pos, isWin);
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
            };
            Action<SpRpcResult> action2 = delegate (SpRpcResult result)
            {
                FightManager.RemoveLookFight();
                PropertyManager.Clear();
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
                // 2270 raises the error event for this handler; 1848 shows the tip; other codes
                // only clean up.
                if (result.Error == 2270)
                {
                    handler.DispatchEnterFightErro((int)Pos);
                }
                else if (result.Error == 1848)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不满足挑战条件"), 1f);
                }
            };
            SocketConnection.AddIgnoreError(1848);
            SocketConnection.AddIgnoreError(2270);
            // Message "c4331" carries Pos as its only field.
            SocketConnection.SendAsyncDiscRetry("c4331", new SpTable(new object[]
                        {
                "Pos",
                Pos
            }), action, action2);
        }

        /// <summary>
        /// Six-throne all-area fight request, sent as "c4406". isSkipFight defaults to false, but
        /// the dispatcher passes it explicitly.
        /// </summary>
        public static void ReqEnterFightOldSixAll(this SixThroneNewAllHandler handler, uint Pos, bool isSkipFight = false)
        {
            if (handler.GetState() != 3)
            {
                return;
            }
            PropertyManager.OpenGet();
            FightManager.AddLookFight();
            Action<SpRpcResult> action = delegate (SpRpcResult result)
            {
                bool isWin = false;
                if (result.Data[(object)"IsWin"] != null)
                {
                    isWin = result.Data[(object)"IsWin"].AsBoolean();
                }
                SceneFightInfo sceneFightInfo = new SceneFightInfo();
                sceneFightInfo.sceneDef = FightManager.tempFightParam.sceneDef;
                handler.resultTemp = new Dalnoro.App.Duplicate.BattleResultInfo();
                handler.resultTemp.isWin = isWin;
                handler.resultTemp.isSkipFight = isSkipFight;
                // No per-position mapping here: every Pos uses the first entry of fightWayTypes,
                // which must be non-empty, and annulus is never set.
                sceneFightInfo.fightWayType = handler.fightWayTypes[0];
                handler.resultTemp.sceneType = (byte)sceneFightInfo.fightWayType;
                var allList = PropertyManager.GetAllList();
                if (allList != null && allList.Count > 0)
                {
                    for (int i = 0; i < allList.Count; i++)
                    {
                        DuplicateDropBoxInfo duplicateDropBoxInfo = new DuplicateDropBoxInfo();
                        ItemGetInfo itemGetInfo = allList[i];
                        duplicateDropBoxInfo.count = (int)itemGetInfo.count;
                        duplicateDropBoxInfo.id = itemGetInfo.id;
                        duplicateDropBoxInfo.propertyType = itemGetInfo.type;
                        handler.resultTemp.drops.Add(duplicateDropBoxInfo);
                    }
                }
                if (handler.resultTemp.drops.Count == 0)
                {
                    handler.resultTemp.myInfo = new ArenaRecordInfo
                    {
                        nickName = UserManager.nickname,
                        headImgId = UserManager.HeadImgId,
                        headBorder = UserManager.HeadBorderId,
                        headPath = UserManager.headPath,
                        score = -1,
                        offsetScore = 0
                    };
                }
                if (handler.fightOtherInfo != null && handler.resultTemp.drops.Count == 0)
                {
                    handler.resultTemp.otherInfo = new ArenaRecordInfo
                    {
                        nickName = handler.fightOtherInfo.nickName,
                        headImgId = handler.fightOtherInfo.headId,
                        headBorder = handler.fightOtherInfo.headBorderId,
                        headPath = handler.fightOtherInfo.headPath,
                        score = -1,
                        offsetScore = 0
                    };
                }
                // Unlike the three-throne requests, the skip path does not call SetTempAnnulus
                // before opening the result panel.
                if (isSkipFight)
                {
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", handler.resultTemp);
                    UIManager.HideModule("FightSettingPanel2", true);
                    UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                }
                else
                {
                    FightManager.LookFight(sceneFightInfo);
                }
                // The event still carries Pos, although Pos does not affect the scene built for
                // this mode.
                handler.DispatchEnterFight((int)Pos, isWin);
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
            };
            // Same cleanup and error handling as the other fight requests.
            Action<SpRpcResult> action2 = delegate (SpRpcResult result)
            {
                FightManager.RemoveLookFight();
                PropertyManager.Clear();
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
                if (result.Error == 2270)
                {
                    handler.DispatchEnterFightErro((int)Pos);
                }
                else if (result.Error == 1848)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不满足挑战条件"), 1f);
                }
            };
            // Registered just before the send; both callbacks remove them.
            SocketConnection.AddIgnoreError(1848);
            SocketConnection.AddIgnoreError(2270);
            SocketConnection.SendAsyncDiscRetry("c4406", new SpTable(new object[]
            {
                "Pos",
                Pos
            }), action, action2);
        }

        /// <summary>
        /// Cooldown reset for the three-throne split handler. It requires state 3 and a running
        /// cooldown, plus a held count of item 2 at least equal to the cost of
        /// Throne2_RefreshCdAward. It then sends "c4334" with no payload and no failure callback,
        /// so a rejected reset changes nothing and shows nothing from here.
        /// </summary>
        public static void ReqRefreshCdSplitAreaThreeThroneOld(this ThreeThroneNewSplitHandler handler)
        {
            if (handler.GetState() != 3)
            {
                return;
            }
            if (!IsColding(handler))
            {
                return;
            }
            int awardDiamondCost = AwardManager.GetAwardDiamondCost(HotProjectDefined.Throne2_RefreshCdAward);
            if (ItemManager.GetItemCount(2u) >= awardDiamondCost)
            {
                Action<SpRpcResult> action = delegate (SpRpcResult sp)
                {
                    // Zeroing _totalCd and moving _lastFightTime to DateTime.MinValue makes the
                    // elapsed time huge. IsColding then returns false, and GetShowColdingTime
                    // clamps 0 minus that value to 0.
                    handler._totalCd = 0;
                    handler._lastFightTime = DateTime.MinValue;
                    // Notifies any listener with the value 1; nothing happens if there are none.
                    ThroneNewManager.OnRefreshCd?.Invoke(1);
                };
                SocketConnection.SendAsyncDiscRetry("c4334", null, action, null);
            }

        }
        /// <summary>
        /// Same reset for the three-throne all-area handler, priced by Throne_RefreshCdAward and
        /// sent as "c4335".
        /// </summary>
        public static void ReqRefreshCdAllThreeThroneOld(this ThreeThroneNewAllHandler handler)
        {
            if (handler.GetState() != 3)
            {
                return;
            }
            if (!IsColding(handler))
            {
                return;
            }
            // The cost is compared against the held count before sending, so a short count sends
            // nothing and gives no feedback.
            int awardDiamondCost = AwardManager.GetAwardDiamondCost(HotProjectDefined.Throne_RefreshCdAward);
            if (ItemManager.GetItemCount(2u) >= awardDiamondCost)
            {
                Action<SpRpcResult> action = delegate (SpRpcResult sp)
                {
                    // Same reset of the shared cooldown fields as in the split version.
                    handler._totalCd = 0;
                    handler._lastFightTime = DateTime.MinValue;
                    ThroneNewManager.OnRefreshCd?.Invoke(1);
                };
                SocketConnection.SendAsyncDiscRetry("c4335", null, action, null);
            }

        }

        /// <summary>
        /// Six-throne all-area reset, priced by SixThrone_RefreshCdAward and sent as "c4408".
        /// </summary>
        public static void ReqRefreshCdAllSixThroneOld(this SixThroneNewAllHandler handler)
        {
            if (handler.GetState() != 3)
            {
                return;
            }
            if (!IsColding(handler))
            {
                return;
            }
            int awardDiamondCost = AwardManager.GetAwardDiamondCost(HotProjectDefined.SixThrone_RefreshCdAward);
            if (ItemManager.GetItemCount(2u) >= awardDiamondCost)
            {
                Action<SpRpcResult> action = delegate (SpRpcResult sp)
                {
                    // Clearing both fields ends the cooldown seen by IsColding and
                    // GetShowColdingTime.
                    handler._totalCd = 0;
                    handler._lastFightTime = DateTime.MinValue;
                    ThroneNewManager.OnRefreshCd?.Invoke(1);
                };
                SocketConnection.SendAsyncDiscRetry("c4408", null, action, null);
            }

        }

        /// <summary>
        /// Six-throne area reset, priced by SixThrone2_RefreshCdAward and sent as "c4417".
        /// </summary>
        public static void ReqRefreshCdAreaSixThroneOld(this SixThroneNewAreaHandler handler)
        {
            if (handler.GetState() != 3)
            {
                return;
            }
            if (!IsColding(handler))
            {
                return;
            }
            int awardDiamondCost = AwardManager.GetAwardDiamondCost(HotProjectDefined.SixThrone2_RefreshCdAward);
            if (ItemManager.GetItemCount(2u) >= awardDiamondCost)
            {
                Action<SpRpcResult> action = delegate (SpRpcResult sp)
                {
                    // Same reset of the cooldown fields, followed by the same OnRefreshCd
                    // notification.
                    handler._totalCd = 0;
                    handler._lastFightTime = DateTime.MinValue;
                    ThroneNewManager.OnRefreshCd?.Invoke(1);
                };
                SocketConnection.SendAsyncDiscRetry("c4417", null, action, null);
            }

        }

        /// <summary>
        /// Six-throne area fight request, sent as "c4415". Its handling matches
        /// ReqEnterFightOldSixAll.
        /// </summary>
        public static void ReqEnterFightOldSixArea(this SixThroneNewAreaHandler handler, uint Pos, bool isSkipFight = false)
        {
            if (handler.GetState() != 3)
            {
                return;
            }
            PropertyManager.OpenGet();
            FightManager.AddLookFight();
            Action<SpRpcResult> action = delegate (SpRpcResult result)
            {
                bool isWin = false;
                if (result.Data[(object)"IsWin"] != null)
                {
                    isWin = result.Data[(object)"IsWin"].AsBoolean();
                }
                SceneFightInfo sceneFightInfo = new SceneFightInfo();
                sceneFightInfo.sceneDef = FightManager.tempFightParam.sceneDef;
                handler.resultTemp = new Dalnoro.App.Duplicate.BattleResultInfo();
                handler.resultTemp.isWin = isWin;
                handler.resultTemp.isSkipFight = isSkipFight;
                // Uses the first fightWayTypes entry whatever Pos is, leaving annulus at its
                // default.
                sceneFightInfo.fightWayType = handler.fightWayTypes[0];
                handler.resultTemp.sceneType = (byte)sceneFightInfo.fightWayType;
                var allList = PropertyManager.GetAllList();
                if (allList != null && allList.Count > 0)
                {
                    for (int i = 0; i < allList.Count; i++)
                    {
                        DuplicateDropBoxInfo duplicateDropBoxInfo = new DuplicateDropBoxInfo();
                        ItemGetInfo itemGetInfo = allList[i];
                        duplicateDropBoxInfo.count = (int)itemGetInfo.count;
                        duplicateDropBoxInfo.id = itemGetInfo.id;
                        duplicateDropBoxInfo.propertyType = itemGetInfo.type;
                        handler.resultTemp.drops.Add(duplicateDropBoxInfo);
                    }
                }
                // Player card only when the drop list stayed empty.
                if (handler.resultTemp.drops.Count == 0)
                {
                    handler.resultTemp.myInfo = new ArenaRecordInfo
                    {
                        nickName = UserManager.nickname,
                        headImgId = UserManager.HeadImgId,
                        headBorder = UserManager.HeadBorderId,
                        headPath = UserManager.headPath,
                        score = -1,
                        offsetScore = 0
                    };
                }
                if (handler.fightOtherInfo != null && handler.resultTemp.drops.Count == 0)
                {
                    handler.resultTemp.otherInfo = new ArenaRecordInfo
                    {
                        nickName = handler.fightOtherInfo.nickName,
                        headImgId = handler.fightOtherInfo.headId,
                        headBorder = handler.fightOtherInfo.headBorderId,
                        headPath = handler.fightOtherInfo.headPath,
                        score = -1,
                        offsetScore = 0
                    };
                }
                // Skip path without SetTempAnnulus, as in the six-throne all-area request.
                if (isSkipFight)
                {
                    FightManager.RemoveLookFight();
                    UIManager.ShowModule("AdventureResultPanel", handler.resultTemp);
                    UIManager.HideModule("FightSettingPanel2", true);
                    UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel, true);
                }
                else
                {
                    FightManager.LookFight(sceneFightInfo);
                }
                handler.DispatchEnterFight((int)Pos, isWin);
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
            };
            // Undoes the setup; only 2270 and 1848 get extra handling.
            Action<SpRpcResult> action2 = delegate (SpRpcResult result)
            {
                FightManager.RemoveLookFight();
                PropertyManager.Clear();
                SocketConnection.RemoveIgnoreError(2270);
                SocketConnection.RemoveIgnoreError(1848);
                if (result.Error == 2270)
                {
                    handler.DispatchEnterFightErro((int)Pos);
                }
                else if (result.Error == 1848)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("不满足挑战条件"), 1f);
                }
            };
            // Both ignore codes are added before the "c4415" send and removed in both callbacks.
            SocketConnection.AddIgnoreError(1848);
            SocketConnection.AddIgnoreError(2270);
            SocketConnection.SendAsyncDiscRetry("c4415", new SpTable(new object[]
                {
                "Pos",
                Pos
            }), action, action2);
        }

    }

}

using Qingame.Sproto;
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Guide;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Scene;
using Dalnoro.App.Unit;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Module;
using Dalnoro.Utils;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(DailyChallengesManager))]
    [AutoInitAndRelease]
    internal class HotDailyChallengesManager
    {
        static wxb.Hotfix __Hotfix_GetDailyChallengesRatio;

        [ReplaceFunction]
        public static bool IsHasTimes()
        {
            // Only open challenge types count. A type whose function is locked never reports
            // attempts.
            DailyChallengeType[] types = DailyChallengesManager.GetAllOpenDailyChallengeType().ToArray();
            if (types != null && types.Length > 0)
            {
                for (int i = 0; i < types.Length; ++i)
                {
                    int quantity = 0;
                    if (SubscribeManager.GetDailyChallengesLeftTime((uint)types[i], out quantity) > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static BattleResultInfo adresultTemp;

        [ReplaceFunction]
        public static void GetDailyChallengesRatio(BattleResultInfo duplicateResultInfo, int sectionId, int levelId)
        {
            // The original ratio handling runs first, and then the marker key is added for later
            // display code.
            __Hotfix_GetDailyChallengesRatio.Invoke(null, duplicateResultInfo, sectionId, levelId);

            // The presence of this key, not its value, marks the result as coming from a daily
            // challenge.
            duplicateResultInfo.passHotData["DailyChallenges"] = string.Empty;
        }

        /// <summary>
        /// 通过挑战id获取玩法类型
        /// </summary>
        [ReplaceFunction]
        public static int GetFightWayTypeBySectionId(uint sectionId)
        {
            // Section ids not listed here map to 0.
            switch (sectionId)
            {
                case 10001:
                    return (int)DuplicateType.NORMAL_MATERIAL;
                case 10002:
                    return (int)DuplicateType.NORMAL_DIAMOND;
                case 10003:
                    return (int)DuplicateType.NORMAL_BEAST;
                case 10016:
                    return (int)DuplicateType.ILLUSORY_PRACTICE;
            }

            return 0;
        }


        #region 日常挑战Type列表

        [ReplaceFunction]
        public static List<DailyChallengeType> GetDailyChallengeTypes()
        {
            return new List<DailyChallengeType>()
            {
                DailyChallengeType.MATERIAL_COPY,
                DailyChallengeType.DIAMOND_COPY,
                DailyChallengeType.BEAST_COPY,
                DailyChallengeType.EMULATE_FIGHT,
            };
        }

        [ReplaceFunction]
        public static List<DailyChallengeType> GetAllOpenDailyChallengeType()
        {
            List<DailyChallengeType> challengeTypes = new List<DailyChallengeType>();

            if (LevelOpenVerify.IsOpen(FuncFixedId.DAILY_MATERIAL))
            {
                challengeTypes.Add(DailyChallengeType.MATERIAL_COPY);
            }

            if (LevelOpenVerify.IsOpen(FuncFixedId.DAILY_DAIMOND))
            {
                challengeTypes.Add(DailyChallengeType.DIAMOND_COPY);
            }

            if (LevelOpenVerify.IsOpen(FuncFixedId.DAILY_BEAST))
            {
                challengeTypes.Add(DailyChallengeType.BEAST_COPY);
            }

            if (LevelOpenVerify.IsOpen(FuncFixedId.EMULATE_FIGHT))
            {
                challengeTypes.Add(DailyChallengeType.EMULATE_FIGHT);

            }

            return challengeTypes;
        }

        #endregion

        #region 扫荡

        [ReplaceFunction]
        public static void ReqMopUp(int sectionId, int levelId, int times)
        {
            // Times is the number of sweeps to request in one call.
            SocketConnection.SendAsync("c4034", new SpTable(new object[] { "SectionId", sectionId, "LevelId", levelId, "Times", times }), (SpRpcResult spc) =>
            {
                SpObject[] spAwardList = SpUtil.ToSpObjectArray(spc.Data["AwardList"]);
                List<DuplicateDropBoxInfo> serverDropList = new List<DuplicateDropBoxInfo>();
                BattleResultInfo battleResult = new BattleResultInfo();
                // With no AwardList the event is still dispatched, with an empty result that is
                // not a win.
                if (spAwardList != null)
                {
                    for (int i = 0; i < spAwardList.Length; i++)
                    {
                        DuplicateDropBoxInfo info = DuplicateDropBoxInfo.CreateFromPropProto(spAwardList[i]);
                        serverDropList.Add(info);
                    }
                    battleResult.isWin = true;
                    battleResult.drops.AddRange(serverDropList);
                    // The ratio is applied after the drops are added, so it can see them.
                    GetDailyChallengesRatio(battleResult, sectionId, levelId);
                    battleResult.isHandleGold = false;
                    Dalnoro.App.Property.PropertyManager.ShowItemList(string.Empty, (byte)1);
                }


                ClassPrivateTool.CallStaticMethod(typeof(DailyChallengesManager), "DispatchMopUpEvent", new object[] { battleResult, times });
            }, null);
            // OpenGet runs right after the send and before the reply arrives.
            Dalnoro.App.Property.PropertyManager.OpenGet();
        }

        /// <summary>
        /// The drops are added to the shared adresultTemp, so repeated sweeps build up until
        /// OpenGet resets it. ShowGetItem then shows the total.
        /// </summary>
        public static void HotfixReqMopUp(int sectionId, int levelId, int times)
        {
            SocketConnection.SendAsync("c4034", new SpTable(new object[] { "SectionId", sectionId, "LevelId", levelId, "Times", times }), (SpRpcResult spc) =>
            {
                SpObject[] spAwardList = SpUtil.ToSpObjectArray(spc.Data["AwardList"]);
                List<DuplicateDropBoxInfo> serverDropList = new List<DuplicateDropBoxInfo>();
                if (adresultTemp == null)
                {
                    adresultTemp = new BattleResultInfo();
                }
                BattleResultInfo battleResult = adresultTemp;
                if (spAwardList != null)
                {
                    for (int i = 0; i < spAwardList.Length; i++)
                    {
                        DuplicateDropBoxInfo info = DuplicateDropBoxInfo.CreateFromPropProto(spAwardList[i]);
                        serverDropList.Add(info);
                    }
                    // Ratio flags are set on the drops before they join the shared result.
                    GetDailyChallengesRatio2(serverDropList, sectionId, levelId);
                    battleResult.isWin = true;
                    battleResult.drops.AddRange(serverDropList);
                    battleResult.passHotData["DailyChallenges"] = string.Empty;
                    battleResult.isHandleGold = false;
                    battleResult.sectionId = (uint)sectionId;
                    battleResult.levelId = (uint)levelId;
                }
                ClassPrivateTool.CallStaticMethod(typeof(DailyChallengesManager), "DispatchMopUpEvent", new object[] { battleResult, times });
            }, null);
        }

        /// <summary>
        /// A drop whose count is at least twice the configured count is flagged with the rounded
        /// multiple. For example, 250 against 100 rounds to 2, and 140 against 100 rounds to 1 and
        /// stays unflagged.
        /// </summary>
        public static void GetDailyChallengesRatio2(List<DuplicateDropBoxInfo> drops, int sectionId, int levelId)
        {
            DailyChallengeLevelDefinition def = ClassPrivateTool.CallStaticMethod(typeof(DailyChallengesManager), "GetDailyChallengesDef", new object[] { sectionId, levelId }) as DailyChallengeLevelDefinition;
            if (def != null && def.awards != null)
            {
                for (int i = 0; i < def.awards.Count; i++)
                {
                    var a = def.awards[i];
                    var b = drops.Find((p) => { return p.propertyType == a.type && p.id == a.id; });
                    // Requiring b.count > a.count also keeps a.count above zero here whenever
                    // b.count is not negative, so the division cannot be by zero.
                    if (b != null && b.count > a.count)
                    {
                        int ratio = (int)Math.Round((double)b.count / (double)a.count);
                        if (ratio >= 2)
                        {
                            b.ratioFlag = ratio;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a fresh total for a batch of sweeps.
        /// </summary>
        public static void OpenGet()
        {
            adresultTemp = new BattleResultInfo();
        }

        public static void ShowGetItem()
        {
            if (adresultTemp != null)
            {
                List<ItemGetInfo> itemGetInfoList = new List<ItemGetInfo>();
                for (int i = 0; i < adresultTemp.drops.Count; i++)
                {
                    var info = adresultTemp.drops[i];
                    // Drops of the same type and id are merged into one entry with summed counts.
                    var getInfo = itemGetInfoList.Find((p) => { return p.type == info.propertyType && p.id == info.id; });
                    if (getInfo == null)
                    {
                        getInfo = new ItemGetInfo();
                        getInfo.id = info.id;
                        getInfo.type = info.propertyType;
                        itemGetInfoList.Add(getInfo);
                    }
                    getInfo.count += info.count;
                }

                UIManager.ShowModule("ItemGetPanel", new object[] { string.Empty, itemGetInfoList, (byte)1 });
            }
        }

        #endregion

    }
}

/*
 * Tracks extended research levels for each pro key defined in ResearchExtendDefined. Initialize
 * rebuilds infoList from the configuration with every level at 0, then asks the server for current
 * progress, applies each returned entry through AnalysisPro and AnalysisLevel, and raises
 * OnResearchInfoBack. ReqResearch and ReqResetResearch send their requests and, on success, change
 * the local levels before raising OnResearchBack or OnResearchResetBack. Until Initialize has run,
 * infoList is empty, so lookups by pro find nothing and GetLevelInfoList returns null.
 */
using Qingame.Sproto;
using System;
using System.Collections.Generic;
using Dalnoro.App.Guild;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.App
{
    /// <summary>
    /// 科技扩展
    /// </summary>
    public static class ResearchExtendManager
    {
        /// <summary>
        /// Holds one entry per configured pro key; it is cleared and refilled on each Initialize.
        /// </summary>
        public static List<GuildResearchInfo> infoList = new List<GuildResearchInfo>();

        public static System.Action OnResearchInfoBack;
        public static System.Action<uint> OnResearchBack;
        public static System.Action<byte> OnResearchResetBack;

        /// <summary>
        /// 功能是否开启
        /// </summary>
        /// <returns></returns>
        public static bool IsOpen()
        {
            // This local infoList is the guild research handler's list, not this class's field.
            // The feature stays closed while any guild research level with a definition is below
            // its maxLevel; levels with no definition are skipped.
            var infoList = GuildManager.researchHandler.list;
            for (int i = 0; i < infoList.Count; i++)
            {
                GuildResearchInfo info = infoList[i];
                var levelList = info.levelList;
                for (int j = levelList.Count - 1; j >= 0; j--)
                {
                    GuildResearchLevelInfo levelInfo = levelList[j];
                    if (levelInfo.def != null)
                    {
                        if (levelInfo.level < levelInfo.def.maxLevel)
                        {
                            return false;
                        }
                    }
                }
            }

            if (ResearchExtendDefined.GetInstance().GetResarchDefDic().Count <= 0)
            {
                return false;
            }

            return true;
        }

        public static void Initialize()
        {

            // Clearing first keeps repeated calls from adding duplicate entries.
            infoList.Clear();

            Dictionary<byte, List<GuildResearchDefinition>> proDic = ResearchExtendDefined.GetInstance().GetResarchDefDic();
            // With no configuration the method returns before any request is sent, so
            // OnResearchInfoBack is not raised.
            if (proDic.Count <= 0)
            {
                return;
            }

            foreach (KeyValuePair<byte, List<GuildResearchDefinition>> item in proDic)
            {
                GuildResearchInfo info = new GuildResearchInfo();
                info.pro = item.Key;
                info.levelList = new List<GuildResearchLevelInfo>();

                for (int i = 0; i < item.Value.Count; i++)
                {
                    GuildResearchLevelInfo levelInfo = new GuildResearchLevelInfo();
                    levelInfo.passHotData["extend"] = "1";   //标识
                    levelInfo.pro = item.Key;
                    levelInfo.level = 0;
                    levelInfo.researchId = item.Value[i].researchId;
                    levelInfo.def = ResearchExtendDefined.GetInstance().GetResearchDef(levelInfo.pro, levelInfo.researchId);
                    // Levels whose definition lookup returns null are dropped, but their pro entry
                    // is still added, even if its list ends up empty.
                    if (levelInfo.def != null)
                    {
                        info.levelList.Add(levelInfo);
                    }
                }
                infoList.Add(info);

            }


            // OnResearchInfoBack is raised even when result is null, in which case listeners see
            // every level still at 0.
            Action<SpRpcResult> callBack = (SpRpcResult result) =>
            {
                if (result != null)
                {
                    SpObject[] dataArray = result.Data.ToArray();
                    if (dataArray != null)
                    {
                        for (int i = 0; i < dataArray.Length; i++)
                        {
                            AnalysisPro(dataArray[i]);
                        }
                    }
                }

                DispatchResearchInfo();
            };

            SocketConnection.SendAsyncDiscRetry("c4336", null, callBack);
        }

        /// <summary>
        /// Entries without a Pro, or whose pro is not in infoList, are ignored.
        /// </summary>
        private static void AnalysisPro(SpObject obj)
        {
            if (obj["Pro"] != null)
            {
                var pro = obj["Pro"].AsByte();
                GuildResearchInfo info = infoList.Find(p => p.pro == pro);
                if (info != null)
                {
                    SpObject[] subArray = obj["ResearchList"].ToSpObjectArray();
                    if (subArray != null)
                    {
                        for (int i = 0; i < subArray.Length; i++)
                        {
                            AnalysisLevel(info, subArray[i]);
                        }
                    }
                }
            }
        }

        private static void AnalysisLevel(GuildResearchInfo info, SpObject subObj)
        {
            if (subObj["Id"] != null && subObj["Level"] != null)
            {
                var id = subObj["Id"].AsUint();
                var level = subObj["Level"].AsUint();
                // Only positive levels are applied. For example, Id 5 with Level 3 sets the entry
                // with researchId 5 to level 3, and isResearched is set even if no entry matches
                // that id.
                if (level > 0)
                {
                    GuildResearchLevelInfo levelInfo = info.levelList.Find(p => p.researchId == id);
                    if (levelInfo != null)
                    {
                        levelInfo.level = level;
                    }
                    info.isResearched = true;
                }
            }
        }

        /// <summary>
        /// 研发请求
        /// </summary>
        public static void ReqResearch(byte pro, uint researchId)
        {
            // Checked on the client before any request is sent.
            if (IsOpen() == false)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未开放!"), 1f);
                return;
            }

            // On success the local level rises by exactly one instead of being read from the
            // reply, so 2 becomes 3. OnResearchBack is raised even when no matching entry is
            // found.
            Action<SpRpcResult> callBack = (SpRpcResult result) =>
            {
                GuildResearchInfo info = infoList.Find(p => p.pro == pro);
                if (info != null)
                {
                    GuildResearchLevelInfo levelInfo = info.levelList.Find(p => p.researchId == researchId);
                    if (levelInfo != null)
                    {
                        levelInfo.level++;
                        info.isResearched = true;
                    }
                }

                DispatchResearch(researchId);
            };

            Action<SpRpcResult> errorCallBack = (SpRpcResult result) =>
            {
                try
                {
                    // Reads SocketConnection's non-public static _ignoreError list by name; when
                    // it contains 2292 the not-open tip is shown, and any exception from the
                    // lookup is swallowed.
                    var ignoreError = global::ClassPrivateTool.GetStaticNoPublicField(typeof(SocketConnection), "_ignoreError") as List<int>;
                    if (ignoreError != null && ignoreError.Contains(2292))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未开放!"), 1f);
                    }
                }
                catch { }
            };

            SocketConnection.SendAsyncDiscRetry("c4337", new SpTable(new object[]{
            "Pro", pro,
            "Id",  researchId}),
            callBack, errorCallBack);
        }

        /// <summary>
        /// 重置请求
        /// </summary>
        public static void ReqResetResearch(byte pro)
        {
            // A successful reset puts every level of that pro back to 0 and clears isResearched
            // before listeners are notified.
            Action<SpRpcResult> callBack = (SpRpcResult result) =>
            {
                GuildResearchInfo info = infoList.Find(p => p.pro == pro);
                if (info != null)
                {
                    for (int i = 0; i < info.levelList.Count; i++)
                    {
                        info.levelList[i].level = 0;
                    }
                    info.isResearched = false;
                }

                DispatchResearchReset(pro);

                PropertyManager.ShowItemList("", (byte)1);
            };

            // OpenGet runs before the request is sent, while the matching ShowItemList call runs
            // only in the success callback.
            PropertyManager.OpenGet();
            SocketConnection.SendAsyncDiscRetry("c4338", new SpTable(new object[]{
            "Pro", pro
            }), callBack);
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so changes made by later callbacks
        /// are visible through it; returns null for an unknown pro.
        /// </summary>
        public static List<GuildResearchLevelInfo> GetLevelInfoList(byte pro)
        {
            var info = infoList.Find(p => p.pro == pro);
            if (info != null)
            {
                return info.levelList;
            }
            return null;
        }

        private static void DispatchResearchInfo()
        {
            if (OnResearchInfoBack != null)
            {
                OnResearchInfoBack();
            }
        }

        private static void DispatchResearch(uint researchId)
        {
            if (OnResearchBack != null)
            {
                OnResearchBack(researchId);
            }
        }

        private static void DispatchResearchReset(byte pro)
        {
            if (OnResearchResetBack != null)
            {
                OnResearchResetBack(pro);
            }
        }

    }
}

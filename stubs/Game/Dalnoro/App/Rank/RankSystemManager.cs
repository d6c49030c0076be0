// Stand-in for the client's ranking-system manager: likes, rank awards and first-reach records, kept as the server reports them.
// Left empty: Initialize (the client's push listeners: src names no command for them).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Qingame.Sproto;

namespace Dalnoro.App.Rank
{
    public static class RankSystemManager
    {
        public enum NormalRankShowType
        {
            Simple
        }

        public static int likeCount;
        public static int maxLikeTimes;
        public static List<AwardInfoDefinition> likeGetList;
        public static uint likeUserId;
        public static RankType likeType;
        public static RSTopInfo topScoreInfo;
        public static List<RSRanksData> ranksDataList = new List<RSRanksData>();

        public static Action<uint, uint> OnLikeSuccess;
        public static Action<int> OnLikePush;
        public static Action<uint> OnGetRankAwardSuccess;
        public static Action OnTopScoreBack;
        public static Action OnRankAwardInfoBack;
        public static Action<RSRankAwardInfo> OnRankAwardInfoPush;
        public static Action<uint, int, List<RSTopInfo>> OnGetTopInfoBack;
        public static Action<uint> OnOpenPanel;

        private static readonly HashSet<string> _liked = new HashSet<string>();
        private static readonly HashSet<uint> _gotRewards = new HashSet<uint>();
        private static readonly HashSet<uint> _canGetRewards = new HashSet<uint>();
        private static readonly Dictionary<uint, RSRankAwardInfo> _awardInfos = new Dictionary<uint, RSRankAwardInfo>();
        private static readonly HashSet<uint> _awardInfoTypes = new HashSet<uint>();
        private static readonly Dictionary<uint, List<RSTopInfo>> _topInfos = new Dictionary<uint, List<RSTopInfo>>();

        public static void Initialize()
        {
        }

        public static void Reset()
        {
            likeCount = 0;
            likeGetList = null;
            topScoreInfo = null;
            _liked.Clear();
            _gotRewards.Clear();
            _canGetRewards.Clear();
            ClearRankReqCache();
        }

        public static void ClearRankReqCache()
        {
            _awardInfos.Clear();
            _awardInfoTypes.Clear();
            _topInfos.Clear();
        }

        public static int GetLikeCount()
        {
            return likeCount;
        }

        public static int GetLeftLikeTimes()
        {
            return Math.Max(0, maxLikeTimes - likeCount);
        }

        public static bool IsLiked(uint userId, uint rankType)
        {
            return _liked.Contains(userId + ":" + rankType);
        }

        public static bool IsLiked(uint userId, RankType rankType)
        {
            return IsLiked(userId, (uint)rankType);
        }

        public static void ReqLike(uint userId, uint rankType, uint serverId = 0)
        {
            likeUserId = userId;
            likeType = (RankType)rankType;
            SpTable table = new SpTable("UserId", userId, "Type", rankType, "ServerId", serverId);
            SocketConnection.SendAsyncDiscRetry("rankSystem.like", table, result => LikeResult(userId, rankType, 0, true));
        }

        public static void ReqLike(uint userId, RankType rankType, uint serverId = 0)
        {
            ReqLike(userId, (uint)rankType, serverId);
        }

        public static void LikeResult(uint userId, uint rankType, int count, bool dispatch)
        {
            _liked.Add(userId + ":" + rankType);
            likeCount++;
            if (dispatch)
            {
                OnLikeSuccess?.Invoke(userId, rankType);
            }
        }

        public static bool CanGetReward(uint id)
        {
            return _canGetRewards.Contains(id) && !_gotRewards.Contains(id);
        }

        public static bool HasGotRankReward(uint id)
        {
            return _gotRewards.Contains(id);
        }

        public static RSRankAwardInfo GetRankAwardInfo(uint id)
        {
            RSRankAwardInfo info;
            _awardInfos.TryGetValue(id, out info);
            return info;
        }

        public static bool HasReqAwardInfo(uint rankType)
        {
            return _awardInfoTypes.Contains(rankType);
        }

        public static void ReqRankAwardInfo(uint rankType)
        {
            _awardInfoTypes.Add(rankType);
            SocketConnection.SendAsyncDiscRetry("rankSystem.awardInfo", new SpTable("Type", rankType), result => OnRankAwardInfoBack?.Invoke());
        }

        public static void ReqGetRankAward(uint id)
        {
            SocketConnection.SendAsyncDiscRetry("rankSystem.getAward", new SpTable("Id", id), result =>
            {
                _gotRewards.Add(id);
                OnGetRankAwardSuccess?.Invoke(id);
            });
        }

        public static bool HasTopInfo(uint id, out List<RSTopInfo> list)
        {
            return _topInfos.TryGetValue(id, out list);
        }

        // The command names of these requests are the stand-in's own (the host answers them).
        public static void ReqTopInfo(uint rankType, int gear)
        {
            SocketConnection.SendAsyncDiscRetry("rankSystem.topInfo", new SpTable("Type", rankType, "Gear", gear), result =>
            {
                List<RSTopInfo> list = new List<RSTopInfo>();
                foreach (SpObject obj in SpUtil.ToSpObjectArray(result.Data["List"]))
                {
                    list.Add(new RSTopInfo
                    {
                        headImgId = obj["HeadImgId"] != null ? obj["HeadImgId"].AsUint() : 0,
                        headBorder = obj["HeadBorder"] != null ? obj["HeadBorder"].AsUint() : 0,
                        nickname = obj["Nickname"] != null ? obj["Nickname"].AsString() : null
                    });
                }
                OnGetTopInfoBack?.Invoke(rankType, gear, list);
            });
        }

        public static void SetPanelOpen(uint rankType)
        {
            OnOpenPanel?.Invoke(rankType);
        }
    }
}

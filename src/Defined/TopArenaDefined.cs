/*
 * Loads the top-arena configuration tables into one shared TopArenaDefined object and answers
 * lookups over them. GetInstance creates the object on first use. On every call it fetches each
 * table from DefinedManager, converts non-empty XML text to a byte stream, and passes it to an
 * Initialize method that clears its private collection and fills it row by row. The getters then
 * search those collections: rank prizes by type and param, daily prizes through the score-ratio
 * tier that a score and rank fall into, events and robots by id, and server groups by id or by
 * member server. Robot rows can also be turned into UserInfo objects.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.User;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    /// <summary>
    /// All collections are private and reached only through the getters below; GetInstance must
    /// have filled them first.
    /// </summary>
    public class TopArenaDefined
    {
        const string dailyPrize = "topArenaDailyPrize";
        const string rankPrize = "topArenaRankPrize";
        const string randomEvent = "topArenaEvent";
        const string robot = "topArenaRobot";
        const string rankScore = "topArenaScoreRatio";
        const string serverGroup = "topArenaServerGroup";
        //排名奖励类型：1 段位奖励，2 排名奖励
        public const uint CURRENT_SITUATION_TOP = 2;

        private List<TopArenaDailyPrizeDefinition> dailyPrizeList = new List<TopArenaDailyPrizeDefinition>();
        private List<TopArenaRankPrizeDefinition> rankPrizeList = new List<TopArenaRankPrizeDefinition>();
        /// <summary>
        /// Keyed by id; when a table repeats an id, the first row is kept.
        /// </summary>
        private Dictionary<uint, TopArenaEventDefinition> randomEventDic = new Dictionary<uint, TopArenaEventDefinition>();
        private Dictionary<uint, TopArenaRobotDefinition> robotDic = new Dictionary<uint, TopArenaRobotDefinition>();
        private List<TopArenaScoreRatioDefinition> rankScoreList = new List<TopArenaScoreRatioDefinition>();
        private List<TopArenaServerGroupDefinition> serverGroupList = new List<TopArenaServerGroupDefinition>();
        /// <summary>
        /// Filled lazily by GetServerGroupListHasSubid and null until that method first runs.
        /// </summary>
        private List<TopArenaServerGroupDefinition> serverGroupListHasSubid;

        private static TopArenaDefined _instance = null;
        public static TopArenaDefined GetInstance()
        {
            if(_instance == null)
            {
                _instance = new TopArenaDefined();
            }
            string _xml;
            byte[] _bytes;
            // Each block runs only when TryByteStream2 returns true, and non-empty XML text
            // replaces the returned bytes. A missing table leaves the previous data in place.
            if(DefinedManager.TryByteStream2(dailyPrize, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitializeDailyPrize(_bytes);
            }
            if (DefinedManager.TryByteStream2(randomEvent, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitializeEvent(_bytes);
            }
            if (DefinedManager.TryByteStream2(rankPrize, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitializeRankPrize(_bytes);
            }
            if (DefinedManager.TryByteStream2(robot, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitializeRobot(_bytes);
            }
            if (DefinedManager.TryByteStream2(rankScore, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitializeRankScore(_bytes);
            }
            if (DefinedManager.TryByteStream2(serverGroup, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitializeServerGroup(_bytes);
            }
            // The same object is returned each time, with its collections refilled in place.
            return _instance;
        }
        private void InitializeDailyPrize(byte[] bytes)
        {
            dailyPrizeList.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];
                var _def = TopArenaDailyPrizeDefinition.Create(_info, _node);
                dailyPrizeList.Add(_def);
            }

            _info.Clear();
        }

        private void InitializeRankPrize(byte[] bytes)
        {
            rankPrizeList.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];
                TopArenaRankPrizeDefinition _def = TopArenaRankPrizeDefinition.Create(_info, _node);
                rankPrizeList.Add(_def);
            }

            _info.Clear();
        }

        private void InitializeEvent(byte[] bytes)
        {
            randomEventDic.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];
                TopArenaEventDefinition _def = TopArenaEventDefinition.Create(_info, _node);
                // Duplicate ids are skipped, so the first definition in file order wins instead of
                // Dictionary.Add throwing.
                if(!randomEventDic.ContainsKey(_def.id))
                {
                    randomEventDic.Add(_def.id, _def);
                }
            }

            _info.Clear();
        }

        private void InitializeRobot(byte[] bytes)
        {
            robotDic.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];
                TopArenaRobotDefinition _def = TopArenaRobotDefinition.Create(_info, _node);
                if (!robotDic.ContainsKey(_def.id))
                {
                    robotDic.Add(_def.id, _def);
                }
            }

            _info.Clear();
        }

        private void InitializeRankScore(byte[] bytes)
        {
            rankScoreList.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];
                TopArenaScoreRatioDefinition _def = TopArenaScoreRatioDefinition.Create(_info, _node);
                rankScoreList.Add(_def);
            }

            _info.Clear();
        }

        private void InitializeServerGroup(byte[] bytes)
        {
            serverGroupList.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for(int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];
                TopArenaServerGroupDefinition _def = TopArenaServerGroupDefinition.Create(_info, _node);
                serverGroupList.Add(_def);
            }

            _info.Clear();
        }

        public List<TopArenaDailyPrizeDefinition> GetDailyPrizeList()
        {
            return dailyPrizeList;
        }

        public List<TopArenaRankPrizeDefinition> GetRankPrizeList()
        {
            return rankPrizeList;
        }

        public List<TopArenaRankPrizeDefinition> GetRankPrizeList(uint type)
        {
            // FindAll builds a new list on each call, empty rather than null when no row has this
            // type.
            return rankPrizeList.FindAll(def => def.type == type);
        }

        public TopArenaRankPrizeDefinition GetRankPrizeDef(uint type, uint param)
        {
            // Returns the first row matching both type and param in file order, or null.
            for(int i = 0, imax = rankPrizeList.Count; i < imax; i++)
            {
                if(rankPrizeList[i].type == type && rankPrizeList[i].param == param)
                {
                    return rankPrizeList[i];
                }
            }
            return null;
        }

        public TopArenaDailyPrizeDefinition GetDailyPrizeDef(uint curScore, uint curRank)
        {
            // The daily prize is chosen in two steps: score and rank select a score-ratio tier,
            // then the first daily-prize row carrying that tier's rankId is returned. Null comes
            // back when either step finds nothing.
            TopArenaScoreRatioDefinition _rankRatioDef = GetRankRatioDefByScoreAndRank(curScore, curRank);
            if(_rankRatioDef != null)
            {
                for(int i = 0; i < dailyPrizeList.Count; i++)
                {
                    if(dailyPrizeList[i].rankId == _rankRatioDef.rankId)
                    {
                        return dailyPrizeList[i];
                    }
                }
            }
            return null;
        }

        public TopArenaEventDefinition GetEventDefById(uint id)
        {
            TopArenaEventDefinition _def;
            // TryGetValue leaves _def null when the id is absent, so an unknown id returns null.
            randomEventDic.TryGetValue(id, out _def);
            return _def;
        }

        public TopArenaRobotDefinition GetRobotDefById(uint id)
        {
            TopArenaRobotDefinition _def;
            robotDic.TryGetValue(id, out _def);
            return _def;
        }

        /// <summary>
        /// A rank of 0, the default, means no rank is given.
        /// </summary>
        public TopArenaScoreRatioDefinition GetRankRatioDefByScoreAndRank(uint score, uint rank = 0)
        {
            foreach(TopArenaScoreRatioDefinition _def in rankScoreList)
            {
                // Score bounds are inclusive at both ends; rows are tested in file order and the
                // first that passes is returned.
                if(_def.start <= score && _def.end >= score)
                {
                    // rank is unsigned, so this branch is taken only for rank 0, which accepts
                    // just rows whose rankMin is 0.
                    if(rank <= 0)
                    {
                        if(_def.rankMin == 0)
                        {
                            return _def;
                        }
                    }
                    else
                    {
                        // With a rank, a non-zero rankMin is an upper limit on the rank number:
                        // rankMin 10 accepts ranks 1 to 10 and rejects 11.
                        if(_def.rankMin != 0)
                        {
                            if(rank <= _def.rankMin)
                            {
                                return _def;
                            }
                        }
                        else
                        {
                            // Otherwise a non-zero rankMax is a lower limit, and a row with both
                            // zero accepts any rank. For score 1500 and rank 50, a row 1000–2000
                            // with rankMin 10 fails, and a later row 1000–2000 with rankMin 0 and
                            // rankMax 11 matches.
                            if(_def.rankMax != 0)
                            {
                                if(rank >= _def.rankMax)
                                {
                                    return _def;
                                }
                            }
                            else
                            {
                                return _def;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public TopArenaScoreRatioDefinition GetRankRatioDefByRankId(uint rankId)
        {
            // Linear search; returns the first tier with this rankId, or null.
            for(int i = 0; i < rankScoreList.Count; i++)
            {
                if(rankScoreList[i].rankId == rankId)
                {
                    return rankScoreList[i];
                }
            }
            return null;
        }

        public UserInfo GetUserInfoFromRobot(uint userId)
        {
            // userId serves as the robot id, so only ids present in the robot table produce a
            // result.
            TopArenaRobotDefinition _def = GetRobotDefById(userId);
            if(_def == null)
            {
                return null;
            }
            UserInfo _userInfo = new UserInfo();
            _userInfo.nickName = _def.name;
            _userInfo.level = _def.level;
            _userInfo.headId = _def.headImg;
            _userInfo.headBorderId = _def.headBorder;
            _userInfo.userId = userId;
            // Robots carry no guild, so an empty string is set.
            _userInfo.guildName = string.Empty;
            return _userInfo;
        }

        public List<TopArenaServerGroupDefinition> GetServerGroupList()
        {
            return serverGroupList;
        }

        public List<TopArenaServerGroupDefinition> GetServerGroupListHasSubid()
        {
            // The filtered list is built on the first call and then kept; a later reload of
            // serverGroupList through GetInstance does not rebuild it.
            if(serverGroupListHasSubid == null && serverGroupList != null)
            {
                serverGroupListHasSubid = new List<TopArenaServerGroupDefinition>();
                for(int i = 0; i < serverGroupList.Count; i++)
                {
                    // Only groups whose subid is above zero are kept.
                    if(serverGroupList[i].subid > 0)
                    {
                        serverGroupListHasSubid.Add(serverGroupList[i]);
                    }
                }
            }
            return serverGroupListHasSubid;
        }

        public TopArenaServerGroupDefinition GetServerGroupDef(uint id)
        {
            for(int i = 0; i < serverGroupList.Count; i++)
            {
                if(serverGroupList[i].id == id)
                {
                    return serverGroupList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first group whose servers array contains serverId and skips groups without
        /// one; a server listed in two groups resolves to the earlier group.
        /// </summary>
        public TopArenaServerGroupDefinition GetServerGroupDefByServer(uint serverId)
        {
            for(int i = 0; i < serverGroupList.Count; i++)
            {
                if(serverGroupList[i].servers != null)
                {
                    for(int j = 0; j < serverGroupList[i].servers.Length; j++)
                    {
                        if(serverGroupList[i].servers[j] == serverId)
                        {
                            return serverGroupList[i];
                        }
                    }
                }
            }
            return null;
        }
    }

    public class TopArenaDailyPrizeDefinition
    {
        public uint rankId;
        public AwardInfoDefinition[] rewardList;

        public static TopArenaDailyPrizeDefinition Create(BS2Info bS2Info, int[] node)
        {
            var _def = new TopArenaDailyPrizeDefinition();
            string _xml;
            // rankId falls back to 0 when the column is absent.
            _def.rankId = bS2Info.TryGetValue(node, "rankId", out _xml) ? _xml.ToUInt32() : 0;

            int _len = 0;
            // Rewards are built only when both itemIds and itemCnts are present; otherwise
            // rewardList stays null.
            if(bS2Info.TryGetValue(node, "itemIds", out _xml))
            {
                uint[] itemIds = _xml.ToUintArray(',');
                if(bS2Info.TryGetValue(node, "itemCnts", out _xml))
                {
                    int[] itemCnts = _xml.ToIntArray(',');
                    // Ids and counts are paired by position up to the shorter list: ids 1,2,3 with
                    // counts 10,20 give two rewards and drop the third id. A length of 0 also
                    // leaves rewardList null.
                    _len = System.Math.Min(itemIds.Length, itemCnts.Length);
                    if(_len > 0)
                    {
                        _def.rewardList = new AwardInfoDefinition[_len];
                        for(int i = 0; i < _len; i++)
                        {
                            AwardInfoDefinition _item = new AwardInfoDefinition();
                            _item.id = itemIds[i];
                            _item.count = itemCnts[i];
                            // Every reward from this table is typed as a plain item.
                            _item.type = ItemType.ITEM;
                            _def.rewardList[i] = _item;
                        }
                    }
                }
            }
            return _def;
        }
    }
}

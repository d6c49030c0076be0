/*
 * Loads the throne-event configuration tables into one shared ThreeThroneDefined object and offers
 * lookups over the parsed robot data. GetInstance creates the object on first use. On every call
 * it asks DefinedManager for each named table; when a table is available, any XML text is
 * converted to a byte stream, parsed into a BS2Info, and turned row by row into definitions by the
 * matching static Create method. Each Initialize method clears its own collection before filling
 * it, so repeated calls replace data rather than append it. Reward rows are kept as flat lists or
 * grouped by type, score-speed and multi-team robot rows are grouped by runs of equal keys, and
 * the two lookup methods search the robot lists.
 */
using Qingame.Utils;
using System.Collections.Generic;
using Dalnoro.App.User;

namespace Dalnoro.Defined
{
    /// <summary>
    /// Holds every parsed throne table in public fields; callers read the lists and dictionaries
    /// directly once GetInstance has filled them.
    /// </summary>
    public class ThreeThroneDefined
    {
        /// <summary>
        /// Table keys passed to DefinedManager.TryByteStream2 by GetInstance; this one feeds
        /// rankAwardList.
        /// </summary>
        const string threeThroneRankPrize = "threeThroneRankPrize";

        //跨服积分赛
        const string threeThroneAreaRankPrize = "threeThroneAreaRankPrize";
        const string threeThroneAreaDailyRankPrize = "threeThroneAreaDailyRankPrize";
        /// <summary>
        /// The only public key; GetInstance loads this table into serverGroup.
        /// </summary>
        public const string threeThroneServerGroup = "threeThroneAreaServerGroup";

        //王座之争
        const string sixThroneAreaGuildPrize = "sixThroneAreaGuildPrize";
        const string sixThroneAreaRankPrize = "sixThroneAreaRankPrize";
        const string sixThroneGuildPrize = "sixThroneGuildPrize";
        const string sixThroneRankPrize = "sixThroneRankPrize";
        const string sixThroneAreaDailyRankPrze = "sixThroneAreaDailyRankPrize";

        /// <summary>
        /// throneRobot yields robots with a single formation each, while throneRobotThreeTeam
        /// yields robots that collect several formations.
        /// </summary>
        const string throneRobot = "throneRobot";
        const string throneRobotThreeTeam = "throneRobotThreeTeam";
        const string throneScore = "throneScore";

        /// <summary>
        /// Reward rows keep file order, and each row's id is its 1-based position in its own table.
        /// </summary>
        public List<ThreeThroneRankAwardDefintion> rankAwardList = new List<ThreeThroneRankAwardDefintion>();
        public List<ThreeThroneRankAwardDefintion> rankAwardAreaList = new List<ThreeThroneRankAwardDefintion>();

        public List<ThreeThroneRankAwardDefintion> rankDayAwardAreaList = new List<ThreeThroneRankAwardDefintion>();
        public List<ThreeThroneRankServerGroupDefintion> serverGroup = new List<ThreeThroneRankServerGroupDefintion>();

        /// <summary>
        /// Keyed by each row's type; each list keeps the rows of that type in file order, with ids
        /// counted over the whole table.
        /// </summary>
        public Dictionary<uint, List<ThreeThroneRankAwardDefintion>> sixRankAwardDic = new Dictionary<uint, List<ThreeThroneRankAwardDefintion>>();
        public Dictionary<uint, List<ThreeThroneRankAwardDefintion>> sixAreanRankAwardDic = new Dictionary<uint, List<ThreeThroneRankAwardDefintion>>();
        public Dictionary<uint, List<ThreeThroneRankAwardDefintion>> sixAreanDayRankAwardDic = new Dictionary<uint, List<ThreeThroneRankAwardDefintion>>();

        /// <summary>
        /// One entry per run of consecutive score rows sharing a type; see InitialzeScoreSpeed.
        /// </summary>
        public List<ThroneScoreDefintion> scoreSpeedMainDefList = new List<ThroneScoreDefintion>();
        /// <summary>
        /// One robot per table row, each holding exactly one formation.
        /// </summary>
        public List<ThroneRobotDefintion> throneRobots = new List<ThroneRobotDefintion>();
        /// <summary>
        /// One robot per run of consecutive rows with the same id, holding one formation per row.
        /// </summary>
        public List<ThroneRobotDefintion> throneTeamsRobots = new List<ThroneRobotDefintion>();

        /// <summary>
        /// Created on the first GetInstance call and reused by every later call.
        /// </summary>
        private static ThreeThroneDefined _instance = null;
        public static ThreeThroneDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ThreeThroneDefined();
            }

            // _bytes and _xml are reused for every table below; each TryByteStream2 call assigns
            // both again through its out parameters.
            byte[] _bytes;
            string _xml;
            // Every block follows the same pattern. The table is parsed only when TryByteStream2
            // returns true, and non-empty XML text takes precedence over the returned bytes by
            // being converted with XmlToByteStream2. When it returns false, the target collection
            // keeps whatever it held before.
            if(DefinedManager.TryByteStream2(threeThroneRankPrize, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.Initialize(_bytes);
            }

            if (DefinedManager.TryByteStream2(threeThroneAreaRankPrize, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitializeArea(_bytes);
            }

            if (DefinedManager.TryByteStream2(threeThroneAreaDailyRankPrize, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitializeAreaDay(_bytes);
            }

            //王座之争
            {
                // These three blocks fill the type-keyed dictionaries; each writes only its own
                // dictionary, so their order does not affect the result.
                if (DefinedManager.TryByteStream2(sixThroneAreaRankPrize, out _bytes, out _xml))
                {
                    if (!string.IsNullOrEmpty(_xml))
                    {
                        _bytes = ConfigUtil.XmlToByteStream2(_xml);
                    }
                    _instance.InitializeSixArea(_bytes);
                }

                if (DefinedManager.TryByteStream2(sixThroneAreaDailyRankPrze, out _bytes, out _xml))
                {
                    if (!string.IsNullOrEmpty(_xml))
                    {
                        _bytes = ConfigUtil.XmlToByteStream2(_xml);
                    }
                    _instance.InitializeSixAreaDay(_bytes);
                }
                if (DefinedManager.TryByteStream2(sixThroneRankPrize, out _bytes, out _xml))
                {
                    if (!string.IsNullOrEmpty(_xml))
                    {
                        _bytes = ConfigUtil.XmlToByteStream2(_xml);
                    }
                    _instance.InitializeSix(_bytes);
                }
            }

            //服务器组
            if (DefinedManager.TryByteStream2(threeThroneServerGroup, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitializeServerGroup(_bytes);
            }

            // The score-speed and both robot tables are independent of the reward tables loaded
            // above.
            if (DefinedManager.TryByteStream2(throneScore, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitialzeScoreSpeed(_bytes);
            }

            if (DefinedManager.TryByteStream2(throneRobot, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitialzeRobot(_bytes);
            }

            if (DefinedManager.TryByteStream2(throneRobotThreeTeam, out _bytes, out _xml))
            {
                if (!string.IsNullOrEmpty(_xml))
                {
                    _bytes = ConfigUtil.XmlToByteStream2(_xml);
                }
                _instance.InitialzeRobotMutiTeam(_bytes);
            }

            // Returns the same object on every call; earlier references see the reloaded data
            // because the collections are cleared and refilled in place, not replaced.
            return _instance;
        }

        private void Initialize(byte[] bytes)
        {
            // Clearing first makes a reload replace the list instead of appending a second copy of
            // every row.
            rankAwardList.Clear();

            // Each entry of nodeList is one table row; Create reads that row's named columns
            // through _info.
            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];

                var _def = ThreeThroneRankAwardDefintion.Create(_info, _node);
                // Create does not set id, so the loader assigns the 1-based row position: the
                // third row gets id 3.
                _def.id = i + 1;

                rankAwardList.Add(_def);
            }

            // _info is cleared once every row has been turned into a definition, since nothing
            // here keeps it afterwards.
            _info.Clear();
        }

        private void InitializeArea(byte[] bytes)
        {
            rankAwardAreaList.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];

                var _def = ThreeThroneRankAwardDefintion.Create(_info, _node);
                _def.id = i + 1;

                rankAwardAreaList.Add(_def);
            }

            _info.Clear();
        }

        private void InitializeAreaDay(byte[] bytes)
        {
            // Same steps as Initialize, filling the daily area reward list.
            rankDayAwardAreaList.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];

                var _def = ThreeThroneRankAwardDefintion.Create(_info, _node);
                _def.id = i + 1;

                rankDayAwardAreaList.Add(_def);
            }

            _info.Clear();
        }

        private void InitializeSix(byte[] bytes)
        {
            sixRankAwardDic.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];

                var _def = ThreeThroneRankAwardDefintion.Create(_info, _node);

                // id counts rows across the whole table, not within a type group: row types 1, 1,
                // 2 give {1: ids 1 and 2, 2: id 3}.
                _def.id = i + 1;
                List<ThreeThroneRankAwardDefintion> _list;
                // The first row of a type creates its list; later rows of that type append to it
                // even when other types appear in between.
                if(!sixRankAwardDic.TryGetValue(_def.type,out _list))
                {
                    _list = new List<ThreeThroneRankAwardDefintion>();
                    sixRankAwardDic.Add(_def.type, _list);
                }
                _list.Add(_def);
            }

            _info.Clear();
        }

        private void InitializeSixArea(byte[] bytes)
        {
            sixAreanRankAwardDic.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];

                var _def = ThreeThroneRankAwardDefintion.Create(_info, _node);

                List<ThreeThroneRankAwardDefintion> _list;
                if (!sixAreanRankAwardDic.TryGetValue(_def.type, out _list))
                {
                    _list = new List<ThreeThroneRankAwardDefintion>();
                    sixAreanRankAwardDic.Add(_def.type, _list);
                }
                _list.Add(_def);
                // Setting id after Add still updates the stored entry, because the list holds a
                // reference to the same object.
                _def.id = i + 1;
            }

            _info.Clear();
        }
        private void InitializeSixAreaDay(byte[] bytes)
        {
            sixAreanDayRankAwardDic.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];

                var _def = ThreeThroneRankAwardDefintion.Create(_info, _node);

                List<ThreeThroneRankAwardDefintion> _list;
                if (!sixAreanDayRankAwardDic.TryGetValue(_def.type, out _list))
                {
                    _list = new List<ThreeThroneRankAwardDefintion>();
                    sixAreanDayRankAwardDic.Add(_def.type, _list);
                }
                _list.Add(_def);

                _def.id = i + 1;
            }

            _info.Clear();
        }
        private void InitializeServerGroup(byte[] bytes)
        {
            serverGroup.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];

                // No id is assigned here; server-group rows read their own id column in Create.
                var _def = ThreeThroneRankServerGroupDefintion.Create(_info, _node);

                serverGroup.Add(_def);
            }

            _info.Clear();
        }

        private void InitialzeScoreSpeed(byte[] bytes)
        {
            scoreSpeedMainDefList.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);

            // _nd is the group currently being filled; a new one starts only when the type differs
            // from the previous row's.
            ThroneScoreDefintion _nd = null;
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];
                // Each row becomes one ThroneScoreSpeedDefintion; its type decides whether it
                // joins the current group.
                var _def = ThroneScoreSpeedDefintion.Create(_info, _node);

                // Grouping merges only consecutive rows: types 1, 1, 2, 1 give three groups, two
                // of them with type 1, so rows of a type must sit together to form one group.
                if (_nd == null || _nd.type != _def.type)
                {
                    _nd = new ThroneScoreDefintion();
                    _nd.type = _def.type;
                    scoreSpeedMainDefList.Add(_nd);
                }

                _nd.subDefs.Add(_def);


            }

            _info.Clear();
        }

        private void InitialzeRobot(byte[] bytes)
        {
            throneRobots.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];

                // The robot and its formation are read from the same row, so each robot in this
                // list ends up with exactly one formation.
                var _def = ThroneRobotDefintion.Create(_info, _node);
                var _pos = ThroneRobotFormation.Create(_info, _node);

                _def.formation.Add(_pos);

                throneRobots.Add(_def);
            }

            _info.Clear();
        }

        private void InitialzeRobotMutiTeam(byte[] bytes)
        {
            throneTeamsRobots.Clear();

            BS2Info _info = ConfigUtil.ByteStreamToInfo2(bytes);

            // _nDef is the robot whose formations are being collected.
            ThroneRobotDefintion _nDef = null;

            for (int i = 0; i < _info.nodeList.Count; i++)
            {
                int[] _node = _info.nodeList[i];

                var _def = ThroneRobotDefintion.Create(_info, _node);
                //新机器人
                if (_nDef == null || _nDef.id !=_def.id)
                {
                    // When the id changes, this row's definition becomes the robot and supplies
                    // its name, level and other fields; later rows with the same id contribute
                    // only a formation. Ids 5, 5, 6 give robot 5 with two formations and robot 6
                    // with one.
                    _nDef = _def;
                    throneTeamsRobots.Add(_nDef);
                }
                //机器人添加阵型
                ThroneRobotFormation _form = ThroneRobotFormation.Create(_info, _node);
                // Every row adds one formation, including the row that started the robot.
                _nDef.formation.Add(_form);


            }

            _info.Clear();
        }

        /// <summary>
        /// Returns the first robot whose id and type both match, or null when none does.
        /// </summary>
        public ThroneRobotDefintion GetRobotDef(uint id, uint type)
        {
            return throneRobots.Find(p => (p.id == id && p.type == type));
        }

        public ThroneRobotDefintion GetRobotTeamDef(uint id)
        {
            // Returns the first multi-team robot with this id, or null; type is not checked here.
            return throneTeamsRobots.Find(p => (p.id == id ));
        }
        
    }

    public class ThroneScoreDefintion
    {
        /// <summary>
        /// The type shared by every entry in subDefs.
        /// </summary>
        public uint type;
        public List<ThroneScoreSpeedDefintion> subDefs = new List<ThroneScoreSpeedDefintion>();
    }

    public class ThroneScoreSpeedDefintion
    {
        public uint type;
        //排名区间
        public uint maxRank;
        public uint minRank;
        public float scoreSpeed;
        /// <summary>
        /// Parsed from a comma-separated list of floats in the row.
        /// </summary>
        public float[] scoreDayRate;

        /// <summary>
        /// Reads each column by name from the row and converts it; the caller does the grouping by
        /// type.
        /// </summary>
        public static ThroneScoreSpeedDefintion Create(BS2Info bS2Info, int[] node)
        {
            var _def = new ThroneScoreSpeedDefintion();
            string _xml;

            bS2Info.TryGetValue(node, "type", out _xml);
            _def.type = _xml.ToUInt32();

            bS2Info.TryGetValue(node, "maxRank", out _xml);
            _def.maxRank = _xml.ToUInt32();

            bS2Info.TryGetValue(node, "minRank", out _xml);
            _def.minRank = _xml.ToUInt32();

            bS2Info.TryGetValue(node, "scoreSpeed", out _xml);
            _def.scoreSpeed = _xml.ToFloat();

            bS2Info.TryGetValue(node, "scoreDayRate", out _xml);
            _def.scoreDayRate = _xml.ToFloatArray(',');

            return _def;
        }

    }

    public class ThroneRobotFormation
    {
        public uint teamId;
        /// <summary>
        /// unitList, rank, heroLevel and advanced are each stored in the row as comma-separated
        /// lists.
        /// </summary>
        public uint[] unitList;
        public uint[] rank;
        public uint[] heroLevel;
        public uint[] advanced;

        /// <summary>
        /// Reads formation columns from the same row that ThroneRobotDefintion.Create reads, so one
        /// robot table row carries both robot and formation data.
        /// </summary>
        public static ThroneRobotFormation Create(BS2Info bS2Info, int[] node)
        {
            var _def = new ThroneRobotFormation();

            string _xml;

            bS2Info.TryGetValue(node, "teamId", out _xml);
            _def.teamId = _xml.ToUInt32();

            bS2Info.TryGetValue(node, "unitList", out _xml);
            _def.unitList = _xml.ToUintArray(',');

            bS2Info.TryGetValue(node, "rank", out _xml);
            _def.rank = _xml.ToUintArray(',');

            bS2Info.TryGetValue(node, "heroLevel", out _xml);
            _def.heroLevel = _xml.ToUintArray(',');

            bS2Info.TryGetValue(node, "advanced", out _xml);
            _def.advanced = _xml.ToUintArray(',');

            return _def;
        }
    }

    public class ThroneRobotDefintion
    {
        public uint id;
        public uint type;
        public uint robotRank;
        /// <summary>
        /// Not filled by Create; the loaders in ThreeThroneDefined add formations afterwards.
        /// </summary>
        public List<ThroneRobotFormation> formation = new List<ThroneRobotFormation>();
        public uint level;
        public string name;
        public uint headImg;
        public uint headBorder;
        public uint title;
        public uint honor;
        public uint score;

        public static ThroneRobotDefintion Create(BS2Info bS2Info, int[] node)
        {
            var _def = new ThroneRobotDefintion();

            string _xml;

            bS2Info.TryGetValue(node, "id", out _xml);
            _def.id = _xml.ToUInt32();

            bS2Info.TryGetValue(node, "type", out _xml);
            _def.type = _xml.ToUInt32();

            bS2Info.TryGetValue(node, "robotRank", out _xml);
            _def.robotRank = _xml.ToUInt32();

            bS2Info.TryGetValue(node, "headImg", out _xml);
            _def.headImg = _xml.ToUInt32();
            bS2Info.TryGetValue(node, "headBorder", out _xml);
            _def.headBorder = _xml.ToUInt32();
            bS2Info.TryGetValue(node, "level", out _xml);
            _def.level = _xml.ToUInt32();

            bS2Info.TryGetValue(node, "name", out _xml);
            // name holds the text that LangDefined.GetText returns for the column's value, not the
            // raw column text.
            _def.name = LangDefined.GetText(_xml);

            bS2Info.TryGetValue(node, "score", out _xml);
            _def.score = _xml.ToUInt32();


            return _def;
        }


    }

    public class ThreeThroneRankAwardDefintion
    {
        public int id;
        public uint start;
        public uint end;
        public uint type;
        /// <summary>
        /// Built from the raw itemType, itemId and itemNum strings of the row; ActivityItemList
        /// interprets them.
        /// </summary>
        public ActivityItemList awards;

        /// <summary>
        /// Leaves id unset; each loader in ThreeThroneDefined assigns it from the row position.
        /// </summary>
        public static ThreeThroneRankAwardDefintion Create(BS2Info bS2Info, int[] node)
        {
            var _def = new ThreeThroneRankAwardDefintion();
            string _xml;

            bS2Info.TryGetValue(node, "start", out _xml);
            _def.start = _xml.ToUInt32();

            bS2Info.TryGetValue(node, "end", out _xml);
            _def.end = _xml.ToUInt32();
            bS2Info.TryGetValue(node, "type", out _xml);
            _def.type = _xml.ToUInt32();
            bS2Info.TryGetValue(node, "itemType", out var itemType);
            bS2Info.TryGetValue(node, "itemId", out var itemId);
            bS2Info.TryGetValue(node, "itemNum", out var itemNum);

            _def.awards = new ActivityItemList(itemType, itemId, itemNum);

            return _def;
        }

    }


    public class ThreeThroneRankServerGroupDefintion
    {
        public uint id;
        /// <summary>
        /// Parsed from a comma-separated list of server ids.
        /// </summary>
        public uint[] servers;
        public uint areaNum;

        public static ThreeThroneRankServerGroupDefintion Create(BS2Info bS2Info, int[] node)
        {
            var _def = new ThreeThroneRankServerGroupDefintion();
            string _xml;

            bS2Info.TryGetValue(node, "id", out _xml);
            _def.id = _xml.ToUInt32();


            bS2Info.TryGetValue(node, "servers", out _xml);
            _def.servers = _xml.ToUintArray(',');

            bS2Info.TryGetValue(node, "areaNum", out _xml);
            _def.areaNum = _xml.ToUInt32();

            return _def;
        }

    }
}

/*
 * Holds team arena prize and robot definitions read from the config streams teamArenaRankPrize and
 * teamArenaRobot. GetInstance creates the single instance on first use. On every call, it asks
 * DefinedManager.TryByteStream2 for each stream, reads the XML file through ConfigUtil when a file
 * name comes back, and reloads the matching collection. Each Initialize method clears its
 * collection and then adds one definition per node of the parsed BS2Info, so a reload replaces
 * rather than appends. Robots are keyed by id for lookup, and a scan of them groups robots by
 * team.
 */
using System.Collections.Generic;
using Qingame.Utils;
using Dalnoro.Defined;

namespace Hotfix.src.ScriptAssets.Defined
{
    class NewTeamArenaDefined
    {
        private static NewTeamArenaDefined _instance;

        public static NewTeamArenaDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new NewTeamArenaDefined();
            }
            byte[] result;
            string fileName;
            if (DefinedManager.TryByteStream2(prize, out result, out fileName))
            {
                // A non-empty fileName replaces the bytes from TryByteStream2 with bytes converted
                // from that XML file.
                if (!string.IsNullOrEmpty(fileName))
                {
                    result = ConfigUtil.XmlToByteStream2(fileName);
                }
                _instance.InitializePrize(result);
            }
            if (DefinedManager.TryByteStream2(robot, out result, out fileName))
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    result = ConfigUtil.XmlToByteStream2(fileName);
                }
                _instance.InitializeRobot(result);
            }
            return _instance;
        }

        void InitializePrize(byte[] bytes)
        {
            prizeList.Clear();
            BS2Info bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                int[] vect = bs2Info.nodeList[i];
                ArenaDailyPrizeDefinition t = ArenaDailyPrizeDefinition.Create(bs2Info, vect);
                prizeList.Add(t);
            }
        }

        void InitializeRobot(byte[] bytes)
        {
            robotDic.Clear();
            BS2Info bs2Info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < bs2Info.nodeList.Count; i++)
            {
                int[] vect = bs2Info.nodeList[i];
                NewTeamArenaRobotDefinition t = NewTeamArenaRobotDefinition.Create(bs2Info, vect);
                // Dictionary.Add throws on a repeated id, so robot ids must be unique within the
                // stream.
                robotDic.Add(t.id, t);
            }
        }

        public NewTeamArenaRobotDefinition GetRobotDefById(uint userid)
        {
            NewTeamArenaRobotDefinition t;
            // An unknown id leaves t at its default, which is returned.
            robotDic.TryGetValue(userid, out t);
            return t;
        }

        public List<NewTeamArenaRobotDefinition> GetRobotListByTeamId(uint team)
        {
            List<NewTeamArenaRobotDefinition> resultList = new List<NewTeamArenaRobotDefinition>();
            // An unmatched team gives an empty list, and the order follows the dictionary's
            // enumeration.
            foreach (var item in robotDic)
            {
                if (item.Value.teamId == team)
                {
                    resultList.Add(item.Value);
                }
            }
            return resultList;
        }

        public List<ArenaDailyPrizeDefinition> prizeList = new List<ArenaDailyPrizeDefinition>();
        private Dictionary<uint, NewTeamArenaRobotDefinition> robotDic =
            new Dictionary<uint, NewTeamArenaRobotDefinition>();
        private static string prize = "teamArenaRankPrize";
        private static string robot = "teamArenaRobot";
    }
}

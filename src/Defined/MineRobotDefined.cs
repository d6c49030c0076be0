/*
 * Loads robot profiles from the "mineRobot" stream and serves them by id. GetInstance creates the
 * singleton once and rebuilds the private list on every call where the stream is found, replacing
 * the earlier rows. GetDef substitutes the first robot for an unknown id, so it returns null only
 * when no robots are loaded.
 */
using Qingame.Utils;
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class MineRobotDefined
    {
        private const string mineRobot = "mineRobot";

        private static MineRobotDefined _instance;
        public static MineRobotDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MineRobotDefined();
            }

            byte[] bytes;
            string xml;
            if (DefinedManager.TryByteStream2(mineRobot, out bytes, out xml))
            {
                if (!string.IsNullOrEmpty(xml))
                {
                    bytes = ConfigUtil.XmlToByteStream2(xml);
                }

                _instance.Initialize(bytes);
            }

            return _instance;
        }
        private void Initialize(byte[] bytes)
        {
            _list.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            for (int i = 0; i < info.nodeList.Count; i++)
            {
                _list.Add(MineRobotDefinition.Create(info, info.nodeList[i]));
            }
            // Clears the parsed BS2Info after every node has been turned into a definition.
            info.Clear();
        }


        /// <summary>
        /// For example, with robots 5 and 7 loaded, GetDef(9) returns robot 5, and null comes back
        /// only when the list is empty.
        /// </summary>
        public MineRobotDefinition GetDef(uint id)
        {
            var def = _list.Find(p => p.id == id);
            if (def == null && _list.Count > 0)
                return _list[0];
            return def;
        }

        /// <summary>
        /// Declared after the methods but initialized when the instance is constructed, so
        /// Initialize can clear it on the first load.
        /// </summary>
        private List<MineRobotDefinition> _list = new List<MineRobotDefinition>();
    }

    public class MineRobotDefinition
    {
        public uint id;
        public uint level;
        public string name;
        public uint headImg;
        public uint headBorder;
        public uint skinId;
        public uint[] unitList;    
        public byte[] rankList;               // 英雄排名
        public uint[] levelList;                   // 英雄等级
        public byte[] advancedlList;             // 进阶
        public uint score;
        public uint fight;

        /// <summary>
        /// TryGetValue results are ignored, so every column is converted regardless. rank and
        /// advanced become byte arrays while unitList and heroLevel become uint arrays, and nothing
        /// here checks that their lengths match.
        /// </summary>
        public static MineRobotDefinition Create(BS2Info bS2Info, int[] node)
        {
            MineRobotDefinition def = new MineRobotDefinition();
            string text;
            bS2Info.TryGetValue(node, "id", out text);
            def.id = text.ToUInt32();
            bS2Info.TryGetValue(node, "level", out text);
            def.level = text.ToUInt32();
            bS2Info.TryGetValue(node, "name", out text);
            // name is passed through LangDefined.GetText instead of being stored as the raw
            // column.
            def.name = LangDefined.GetText(text);
            bS2Info.TryGetValue(node, "headImg", out text);
            def.headImg = text.ToUInt32();
            bS2Info.TryGetValue(node, "headBorder", out text);
            def.headBorder = text.ToUInt32();
            bS2Info.TryGetValue(node, "skinId", out text);
            def.skinId = text.ToUInt32();
            bS2Info.TryGetValue(node, "unitList", out text);
            def.unitList = text.ToUintArray();
            bS2Info.TryGetValue(node, "rank", out text);
            def.rankList = text.ToByteArray();
            bS2Info.TryGetValue(node, "heroLevel", out text);
            def.levelList = text.ToUintArray();
            bS2Info.TryGetValue(node, "advanced", out text);
            def.advancedlList = text.ToByteArray();
            bS2Info.TryGetValue(node, "score", out text);
            def.score = text.ToUInt32();
            bS2Info.TryGetValue(node, "fight", out text);
            def.fight = text.ToUInt32();
            return def;
        }
    }
}

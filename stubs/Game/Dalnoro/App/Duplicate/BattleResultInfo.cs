// Stand-in for the client's BattleResultInfo: the outcome of a fight as the result panels read it.
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Qingame.Sproto;

namespace Dalnoro.App.Duplicate
{
    /// <summary>
    /// ParseExtend copies only isWin, sceneType, sectionId and levelId, each only when its key is
    /// present, so other fields keep their defaults; a null object changes nothing, and commandId
    /// is ignored.
    /// </summary>
    public class BattleResultInfo
    {
        public byte sceneType;
        public bool isWin;
        public bool isSkipFight;
        public bool isHandleGold = true;
        public bool GoAnotherScene;
        public uint sectionId;
        public uint levelId;
        public byte difficulty;
        public string labelName;
        public uint labelNum;
        public List<DuplicateDropBoxInfo> drops = new List<DuplicateDropBoxInfo>();
        public List<DuplicateDropBoxInfo> exDrops = new List<DuplicateDropBoxInfo>();
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();
        public Dictionary<string, object> emptyHotObject;
        public ArenaRecordInfo myInfo;
        public ArenaRecordInfo otherInfo;

        // The result of reply 3195: whether it was won, and its scene, section and level.
        public static BattleResultInfo CreateFromProto_3195(SpObject data)
        {
            BattleResultInfo info = new BattleResultInfo();
            info.ParseExtend(data, "3195");
            return info;
        }

        public void ParseExtend(SpObject spObject, string commandId = null)
        {
            if (spObject == null)
            {
                return;
            }
            if (spObject.ContainsKey("isWin"))
            {
                isWin = spObject["isWin"].AsBoolean();
            }
            if (spObject.ContainsKey("sceneType"))
            {
                sceneType = spObject["sceneType"].AsByte();
            }
            if (spObject.ContainsKey("sectionId"))
            {
                sectionId = spObject["sectionId"].AsUint();
            }
            if (spObject.ContainsKey("levelId"))
            {
                levelId = spObject["levelId"].AsUint();
            }
        }
    }
}

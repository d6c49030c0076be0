// Stand-in for the client's GearSharedDataInfo: one shared strategy (level, round, score and kits).
// Its Data string is the stand-in's own JSON (the client's format is not here): {"Id","Round","Score","Kits":[[BoxId,KitsId,Param],..]}.
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;

namespace Dalnoro.App.Gear
{
    /// <summary>
    /// Create reads the Data string's JSON into id, round, score and kits; GetData writes the same
    /// shape back, taking Id from its levelId argument, not the field.
    /// </summary>
    public class GearSharedDataInfo
    {
        public static GearSharedDataInfo Create(SpObject obj)
        {
            GearSharedDataInfo info = new GearSharedDataInfo();
            Hashtable data = JsonUtil.jsonDecode(obj["Data"].AsString()) as Hashtable;
            if (data != null)
            {
                info.id = Convert.ToInt32(data["Id"]);
                info.round = Convert.ToInt32(data["Round"]);
                info.score = Convert.ToInt64(data["Score"]);
                foreach (ArrayList kit in (ArrayList)data["Kits"])
                {
                    info.kitsList.Add(new GearKitsInfo { boxId = Convert.ToUInt32(kit[0]), kitsId = Convert.ToUInt32(kit[1]), param = Convert.ToUInt32(kit[2]) });
                }
            }
            return info;
        }

        public string GetData(uint levelId, int round, long score)
        {
            ArrayList kits = new ArrayList();
            foreach (GearKitsInfo kit in kitsList)
            {
                kits.Add(new ArrayList { kit.boxId, kit.kitsId, kit.param });
            }
            return JsonUtil.jsonEncode(new Hashtable { { "Id", levelId }, { "Round", round }, { "Score", score }, { "Kits", kits } });
        }

        public int id;
        public int index;
        public List<GearKitsInfo> kitsList = new List<GearKitsInfo>();
        public int round;
        public long score;
    }
}

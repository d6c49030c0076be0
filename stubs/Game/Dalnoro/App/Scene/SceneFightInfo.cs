// Stand-in for the client's SceneFightInfo: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.Defined;

namespace Dalnoro.App.Scene
{
    public class SceneFightInfo
    {
        public int annulus;
        public Dictionary<string, object> emptyHotObject = new Dictionary<string, object>();
        public int fightWayType;
        public bool isShowSkip;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();
        public SceneDefinition sceneDef;
    }
}

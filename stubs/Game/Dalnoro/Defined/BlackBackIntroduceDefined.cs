// Stand-in for the client's BlackBackIntroduceDefined: the black-screen introductions by id.
// Its config file name (Table "blackBackIntroduce") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: Initialize (src's patches replace them and do not call them).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class BlackBackIntroduceDefined
    {
        public const string Table = "blackBackIntroduce";

        private static BlackBackIntroduceDefined _instance;

        public static BlackBackIntroduceDefined GetInstance()
        {
            return _instance ?? (_instance = new BlackBackIntroduceDefined());
        }

        public Dictionary<uint, BlackBackIntroduceDefinition> dict = new Dictionary<uint, BlackBackIntroduceDefinition>();

        public void Initialize(byte[] bytes)
        {
        }

        public BlackBackIntroduceDefinition GetDefinition(uint id)
        {
            return dict.TryGetValue(id, out var def) ? def : null;
        }
    }
}

// Stand-in for the client's trial panel definitions: the entries read from their table, in order.
// Its config file name (Table "trialPanel") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
using System.Collections.Generic;
using Dalnoro.Enums;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class TrialPanelDefined
    {
        public const string Table = "trialPanel";

        private static TrialPanelDefined _instance;

        public List<TrialPanelDefinition> list = new List<TrialPanelDefinition>();

        public static TrialPanelDefined GetInstance()
        {
            return _instance ?? (_instance = new TrialPanelDefined());
        }

        // The client's loading of this class's tables: each given table goes to its reader.
        public void Load()
        {
            DefinedManager.Read(Table, Initialize);
        }

        private void Initialize(byte[] bytes)
        {
            list.Clear();
            BS2Info info = ConfigUtil.ByteStreamToInfo2(bytes);
            foreach (int[] node in info.nodeList)
            {
                list.Add(TrialPanelDefinition.Create(info, node));
            }
            info.Clear();
        }

        public TrialPanelDefinition GetTrialDef(TrialPanelEnum type)
        {
            return list.Find(d => d.id == (uint)type);
        }
    }
}

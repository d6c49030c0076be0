// Stand-in for the client's trial panel definitions: the entries read from their table, in order.
using System.Collections.Generic;
using Dalnoro.Enums;
using Qingame.Utils;

namespace Dalnoro.Defined
{
    public class TrialPanelDefined
    {
        private static TrialPanelDefined _instance;

        public List<TrialPanelDefinition> list = new List<TrialPanelDefinition>();

        public static TrialPanelDefined GetInstance()
        {
            return _instance ?? (_instance = new TrialPanelDefined());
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

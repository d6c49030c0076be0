// Stand-in for the client's CountenanceDefined: chat emoticons and their replacement text.
// Its config file name (ReplaceTable "countenanceReplace") appears nowhere in src: the stand-in's own. The client reads it at its start (GlobalLogic.ReadTables).
// Left empty: InitializeReplace (src's patches replace them and do not call them).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class CountenanceDefined
    {
        public const string ReplaceTable = "countenanceReplace";

        private static CountenanceDefined _instance;

        public static CountenanceDefined GetInstance()
        {
            return _instance ?? (_instance = new CountenanceDefined());
        }

        public Dictionary<uint, string> dict = new Dictionary<uint, string>();

        public void InitializeReplace(byte[] bytes)
        {
        }

        public uint GetIdByReplace(string replace)
        {
            foreach (var item in dict)
            {
                if (item.Value == replace)
                {
                    return item.Key;
                }
            }
            return 0;
        }

        public string GetReplaceById(uint id)
        {
            return dict.TryGetValue(id, out string replace) ? replace : null;
        }
    }
}

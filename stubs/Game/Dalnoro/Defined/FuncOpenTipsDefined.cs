// Stand-in for the client's FuncOpenTipsDefined: the table of function-opening definitions by id, as loaded. Its config file name
// appears nowhere in src: Table is the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FuncOpenTipsDefined
    {
        private static FuncOpenTipsDefined s_Instance;

        public const string Table = "funcOpenTips";

        public readonly Dictionary<uint, FuncOpenTipsDefinition> funcMap = new Dictionary<uint, FuncOpenTipsDefinition>();

        public static FuncOpenTipsDefined GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new FuncOpenTipsDefined();
            }
            return s_Instance;
        }

        public FuncOpenTipsDefinition GetDefinition(uint id)
        {
            FuncOpenTipsDefinition def;
            return funcMap.TryGetValue(id, out def) ? def : null;
        }

        public List<FuncOpenTipsDefinition> GetHelpDefinition()
        {
            List<FuncOpenTipsDefinition> list = new List<FuncOpenTipsDefinition>();
            foreach (FuncOpenTipsDefinition def in funcMap.Values)
            {
                if (def.isShowInHelp)
                {
                    list.Add(def);
                }
            }
            return list;
        }
    }
}

// Stand-in for the client's HelpDocDefined: the help document lines.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HelpDocDefined
    {
        private static HelpDocDefined _instance;

        public static HelpDocDefined GetInstance()
        {
            return _instance ?? (_instance = new HelpDocDefined());
        }

        public List<RecommendLineDefinition> lines = new List<RecommendLineDefinition>();

        public List<RecommendLineDefinition> GetLines()
        {
            return lines;
        }
    }
}

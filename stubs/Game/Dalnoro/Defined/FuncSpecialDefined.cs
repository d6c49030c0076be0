// Stand-in for the client's FuncSpecialDefined: special function switches.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class FuncSpecialDefined
    {
        private static FuncSpecialDefined _instance;

        public static FuncSpecialDefined GetInstance()
        {
            return _instance ?? (_instance = new FuncSpecialDefined());
        }

        public float guideJumpTime;
        public bool IsJumpAllGuide;
        public bool isThousandNum;
        public Dictionary<string, string> passHotData = new Dictionary<string, string>();
    }
}

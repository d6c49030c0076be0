// Stand-in for the client's table of the hero path's support skills (its class name appears nowhere in src: HeroPathSupportDefined
// is the stand-in's own, and so is its config file name, Table).
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class HeroPathSupportDefined
    {
        public const string Table = "heroPathSupport";

        private static HeroPathSupportDefined _instance;

        public static HeroPathSupportDefined GetInstance()
        {
            return _instance ?? (_instance = new HeroPathSupportDefined());
        }

        public List<HeroPathSupportDefinition> list = new List<HeroPathSupportDefinition>();
    }
}

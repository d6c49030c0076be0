// Stand-in for the client's SkillDefined: a definition table; holds the rows the client loads into it.

namespace Dalnoro.Defined
{
    public class SkillDefined
    {
        private static SkillDefined _instance;

        public static SkillDefined GetInstance()
        {
            if (_instance == null)
            {
                _instance = new SkillDefined();
            }
            return _instance;
        }
        public SkillDefinition GetSkillDefinition(long p0, long p1 = default)
        { return default; }
    }
}

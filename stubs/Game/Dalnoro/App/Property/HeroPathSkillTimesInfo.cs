// Stand-in for the client's HeroPathSkillTimesInfo: holds the fields the hot-fix reads.

namespace Dalnoro.App.Property
{
    public class HeroPathSkillTimesInfo
    {
        public Dalnoro.Defined.HeroPathSupportDefinition def;
        public uint skillId;
        public bool active;
    }
}

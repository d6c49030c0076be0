// Stand-in for the client's SkillEffectDefinition: an effect to play (its resource and duration).
namespace Dalnoro.Defined
{
    public class SkillEffectDefinition
    {
        public uint resId;
        public float duration;
    }
}

// Stand-in for the client's TipsType: tips skin names and the kinds of tips content.
namespace Dalnoro.Enums
{
    public static class TipsType
    {
        public const string SkillTipsSkin = "SkillTipsSkin";
        public const byte ETSkillInfo = 1;
        public const byte Text = 2;
    }
}

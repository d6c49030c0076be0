/*
 * Item effect type codes as byte constants; only these four values are named here.
 */
namespace Dalnoro.Enums
{
    public static class HotfixItemEffectType
    {
        public const byte Subscribe = 9;
        public const byte SkinExp = 14;
        public const byte SkinHead = 15;
        public const byte GemstoneExp = 16;
    }
}

/*
 * Pairs a byte buff code, 49, with a uint effect id.
 */
namespace Dalnoro.Enums
{
    public class HotfixBuffType
    {
        public const byte CraftyPlan = 49;//计谋
        public const uint CraftyPlanEffect = 122300;
    }
}

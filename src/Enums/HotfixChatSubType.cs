/*
 * One int constant subtype code, 512, inlined into callers when they compile.
 */
namespace Dalnoro.Enums
{
    public class HotfixChatSubType
    {
        public const int Code = 512;
    }
}

/*
 * Holds one fixed activity preview id as a uint constant.
 */
namespace Dalnoro.Enums
{
    public static class HotfixActivityPreviewFixedId
    {
        public const uint PayDayTitle = 33013;
    }
}

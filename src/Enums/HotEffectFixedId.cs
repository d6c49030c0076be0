/*
 * One uint constant effect id, copied into callers when they compile.
 */
namespace Dalnoro.Enums
{
    public class HotEffectFixedId
    {
        /// <summary>
        /// 仙灵特效Id
        /// </summary>
        public const uint Faeries = 5;
    }
}

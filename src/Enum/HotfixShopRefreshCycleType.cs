/*
 * Two byte refresh-cycle codes; being static, not const, they stay assignable.
 */
namespace Dalnoro.Enum
{
    class HotfixShopRefreshCycleType
    {
        public static byte CreationMonth = 4;

        public static byte SpecialTreatment = 199;
    }
}

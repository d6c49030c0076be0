/*
 * Holds one static, mutable pay flag, DayPay, which starts at 2.
 */
namespace Dalnoro.Enums
{
    internal class HotPayFlagNew
    {
        public static int DayPay = 2;
    }
}

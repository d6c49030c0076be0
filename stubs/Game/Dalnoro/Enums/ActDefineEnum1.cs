// Stand-in for the client's ActDefineEnum1: the monopoly board enums.

namespace Dalnoro.Enums
{
    public static class ActDefineEnum1
    {
        public enum FrokingEnum
        {
            div = 0,
            Right = 1,
        }

        public enum MonoTypeEnum
        {
            Receive = 1,
            ForkingStaging = 2,
        }
    }
}

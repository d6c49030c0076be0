// Stand-in for the client's LocalDefined: its config table, as loaded.

namespace Dalnoro.Defined
{
    public class LocalDefined
    {
        private static LocalDefined _instance;

        public static LocalDefined GetInstance()
        {
            return _instance ?? (_instance = new LocalDefined());
        }

        public enum PlatformType
        {
            // The client's number isn't known (src shows none); 2 keeps it apart from the price
            // show types 0 and 1 that TransferPayNumToRealMoney tells apart.
            Android = 2,
        }
    }
}

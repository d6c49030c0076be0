// Stand-in for the client's message definitions: the golden-eggs request kinds the hot-fix names.
public static class MSG
{
    public static class ActivityGoldenEggs
    {
        public static class Req
        {
            public enum StateReqType
            {
                Creator,
                Buy,
                Find,
                Refresh
            }
        }
    }
}

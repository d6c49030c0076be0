// Stand-in for the client's message definitions: the golden-eggs request kinds the hot-fix names.
public static class MSG
{
    public static class ActivityGoldenEggs
    {
        public static class Req
        {
            public enum StateReqType
            {
                // src's ActivityGoldenEggsHandler: ResetActivity 1, Card 2, Buy 3, Refresh 4.
                Creator = 1,
                Find = 2,
                Buy = 3,
                Refresh = 4
            }
        }
    }
}

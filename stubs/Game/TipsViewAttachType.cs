// Stand-in for the client's TipsViewAttachType: numeric constants the hot-fix passes and compares.
public static class TipsViewAttachType
{
    public const byte FULL_MATCH_FOR_ITEM = 1;
}

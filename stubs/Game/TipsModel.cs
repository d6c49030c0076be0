// Stand-in for the client's TipsModel: numeric constants the hot-fix passes and compares.
public static class TipsModel
{
    public const byte FormationOtherPanel = 1;
}

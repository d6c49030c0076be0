// Stand-in for the client's TipsTriggerLocationType: numeric constants the hot-fix passes and compares.
public static class TipsTriggerLocationType
{
    public const byte Right = 1;
}

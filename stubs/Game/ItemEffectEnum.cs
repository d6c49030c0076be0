// Stand-in for the client's ItemEffectEnum: numeric constants the hot-fix passes and compares.
public static class ItemEffectEnum
{
    public const byte AddGemstoneExp = 1;
}

// Stand-in for the client's DialogEffectType: the kinds of dialogue effect and their test.
public static class DialogEffectType
{
    public const byte BgAnimator = 1;
    public const byte BgAnimatorEffect = 2;

    public static bool IsBgAnimator(long effectType)
    {
        return effectType == BgAnimator || effectType == BgAnimatorEffect;
    }
}

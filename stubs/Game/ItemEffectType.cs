// Stand-in for the client's ItemEffectType enum: the members the hot-fix names.
public enum ItemEffectType
{
    CUSTOM_AWARD = 1,
    SELECT_GIFT,
    Cloth,
}

// Stand-in for the client's EffectType enum: the members the hot-fix names.
public enum EffectType
{
    XiuLianWeiStarAdd = 1,
}

// Stand-in for the client's OutputType enum: the members the hot-fix names.
public enum OutputType
{
    HERO,
    HERO_RANKUP,
    EQUIP
}

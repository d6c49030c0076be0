// Stand-in for the client's SubTypeEnum enum: the members the hot-fix names.
public enum SubTypeEnum
{
    GameGuild
}

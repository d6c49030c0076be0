// Stand-in for the client's VcrType enum: the members the hot-fix names.
public enum VcrType
{
    GuildWarNewLog
}

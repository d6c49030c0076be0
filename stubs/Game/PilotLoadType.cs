// Stand-in for the client's PilotLoadType enum: the members the hot-fix names.
public enum PilotLoadType
{
    Role
}

// Stand-in for the client's RelationTarget enum: the members the hot-fix names.
public enum RelationTarget
{
    ACTIVITY
}

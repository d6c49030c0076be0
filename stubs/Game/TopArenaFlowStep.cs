// Stand-in for the client's TopArenaFlowStep enum: the members the hot-fix names.
public enum TopArenaFlowStep
{
    Qualified
}

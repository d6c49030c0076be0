// Stand-in for the client's BagTab enum: the members the hot-fix names.
public enum BagTab
{
    Artifact = 1,
}

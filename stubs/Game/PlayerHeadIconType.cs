// Stand-in for the client's PlayerHeadIconType enum: the members the hot-fix names.
public enum PlayerHeadIconType
{
    Head = 1,
    InfoFrame,
}

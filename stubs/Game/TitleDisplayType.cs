// Stand-in for the client's TitleDisplayType enum: the members the hot-fix names.
public enum TitleDisplayType
{
    Embellish
}

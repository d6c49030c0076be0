// Stand-in for the client's HomePageIconType enum: the members the hot-fix names.
public enum HomePageIconType
{
    Top = 1,
}

// Stand-in for the client's IconLodingType: numeric constants the hot-fix passes and compares.
public static class IconLodingType
{
    public const byte hotItem = 1;
}

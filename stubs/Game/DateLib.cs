// Stand-in for the client's DateLib: holds what it is given.

public class DateLib
{
    public static class State
    {
        public const byte Open = 1;
    }
}

// Stand-in for the client's scene types: their codes, and which are fights.
public static class SceneType
{
    public const int Login = 0;
    public const int MainCity = 1;
    public const int World = 2;
    public const int FIGHT = 3;
    public const int OrdealFight = 4;
    public const int TopArenaLook = 5;
    public const int VcrHudie = 6;
    public const int VirtualDreamland = 7;

    public static bool IsFightScene(int type)
    {
        return type == FIGHT || type == OrdealFight || type == TopArenaLook || type == VcrHudie || type == VirtualDreamland;
    }
}

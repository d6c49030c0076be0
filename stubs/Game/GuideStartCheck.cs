// Stand-in for the client's GuideStartCheck: holds the fields the hot-fix reads.
public class GuideStartCheck
{
    public uint id;
    public bool IsCanStart;

    public GuideStartCheck(uint id)
    {
        this.id = id;
    }

    public bool CheckHeroWear()
    { return default; }
}

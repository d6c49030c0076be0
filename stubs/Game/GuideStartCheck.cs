// Stand-in for the client's GuideStartCheck: a guide's start checks.
using Dalnoro.App.Property;

public class GuideStartCheck
{
    public uint id;
    public bool IsCanStart;

    public GuideStartCheck(uint id)
    {
        this.id = id;
    }

    // The equipment guide may start while no hero wears equipment.
    public bool CheckHeroWear()
    {
        return HeroManager.GetList().TrueForAll(hero => hero.equipTotalList == null || hero.equipTotalList.Count == 0);
    }
}

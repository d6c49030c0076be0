// Stand-in for the client's TrialPanelEnum enum: the members the hot-fix names.
namespace Dalnoro.Enums
{
    public enum TrialPanelEnum
    {
        HeroPathPVE,
        None,
        DeadlyTrain,
        HeroPath,
        FairArena,
        ThroneDay,
        ThroneNew,
        HeroLegend,
        OtherWorld
    }
}

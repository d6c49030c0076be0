// Stand-in for the client's NoAlertType enum: the members the hot-fix names.
public enum NoAlertType
{
    HeroLegendFight
}

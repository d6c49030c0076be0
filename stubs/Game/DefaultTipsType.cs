// Stand-in for the client's DefaultTipsType: names of the default tips skins and alert panels.
public static class DefaultTipsType
{
    public const string SkillTipsSkin = "SkillTipsSkin";
    public const string DefaultConfirmAlertPanel = "DefaultConfirmAlertPanel";
}

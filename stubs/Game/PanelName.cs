// Stand-in for the client's module names: each constant is the module's own name.
public static class PanelName
{
    public const string AdventureResultPanel = "AdventureResultPanel";
    public const string PayPanel = "PayPanel";
}

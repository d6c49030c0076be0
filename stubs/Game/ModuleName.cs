// Stand-in for the client's module names: each constant is the module's own name.
public static class ModuleName
{
    public const string AwardExchangePanel = "AwardExchangePanel";
    public const string ItemGetPanel = "ItemGetPanel";
}

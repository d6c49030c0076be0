// Stand-in for the client's module names: each constant is the module's own name.
public static class ModuleDefined
{
    public const string ShopBuyPanel = "ShopBuyPanel";
}

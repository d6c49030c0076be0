// Stand-in for the client's IconSourceType enum: the members the hot-fix names.
public enum IconSourceType
{
    ActivitySeverPileShopPanel = 1,
}

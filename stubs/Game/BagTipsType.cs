// Stand-in for the client's BagTipsType enum: the members the hot-fix names.
public enum BagTipsType
{
    GemUpgrade = 1,
}

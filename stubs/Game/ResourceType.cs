// Stand-in for the client's ResourceType enum: the members the hot-fix names.
public enum ResourceType
{
    ITEM = 1,
    EQUIP,
    PET_SKIN,
    HERO_FETTER,
    FURNITURE,
    FAERIES,
}

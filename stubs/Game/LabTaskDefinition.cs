// Stand-in for the client's lab task definition: a task's rarity, hero slots and the hero conditions it asks for.

public class LabTaskDefinition
{
    public uint rarity;
    public uint heroSlot;
    public uint needRank;
    public uint needPro;
    public uint needCamp1;
    public uint needCamp2;
}

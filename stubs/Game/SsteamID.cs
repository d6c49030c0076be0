// Stand-in for the client's formation slot ids: pet slots start at cell index 21.
public static class SsteamID
{
    public enum ItemType : byte
    {
        Pet_Range_1 = 21
    }
}

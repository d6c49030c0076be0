// Stand-in for the client's enum AwardGetPropertyType: how the ItemGetPanel shows a gain.
namespace Dalnoro.Enums
{
    public enum AwardGetPropertyType
    {
        // The client's number isn't known (src shows none); 5 keeps it apart from the title types
        // src passes to ItemGetPanel/ShowItemList (0 to 4).
        Normal = 5,
    }
}

// Stand-in for the client's constants ModuleFuctionType: kinds of novice task, compared with an int type.
namespace Dalnoro.Enums
{
    public static class ModuleFuctionType
    {
        // The client's numbers aren't known (src shows none); these keep apart from the novice
        // task types src names (55, ActivityPanelType's).
        public const int seven = 1001;
        public const int noviceNewCommonQuest = 1002;
    }
}

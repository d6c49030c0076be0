// Stand-in for the client's enum ActivityShowState: whether an activity shows, and where. The hot-fix names
// some states under several spellings; they stand here as aliases of the state they mean.
// Show is 2, the value src's HotGachaNewPanel reads as shown.
namespace Dalnoro.Enums
{
    public enum ActivityShowState
    {
        Panel,
        NotInRange,
        Show,
        PassRange,
        Hide,
        Process,
        ShowIconSmall,
        show = Show,
        notOpen = Hide,
        closed = Hide,
        OverDue = Hide,
        NotShow = Hide,
    }
}

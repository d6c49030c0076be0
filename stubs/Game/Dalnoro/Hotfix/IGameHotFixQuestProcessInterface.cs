// Stand-in for the client's IGameHotFixQuestProcessInterface: a quest process the hot-fix may hand the client for a quest type.
namespace Dalnoro.Hotfix
{
    public class IGameHotFixQuestProcessInterface
    {
    }
}

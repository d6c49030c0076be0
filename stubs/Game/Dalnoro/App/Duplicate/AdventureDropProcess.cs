// Stand-in for the client's AdventureDropProcess: tracks the progress of one quest.
// Left empty: OnTakeAutoPlayAward (src's patch replaces it whole).
using Dalnoro.App.Quest;

namespace Dalnoro.App.Duplicate
{
    public class AdventureDropProcess : BaseQuestProcess
    {
        public void OnTakeAutoPlayAward(DuplicateAutoPlayInfo obj)
        {
        }
    }
}

// Stand-in for the client's quest definition: its id and rewards.
using Dalnoro.Defined;

namespace Dalnoro.App.Quest
{
    public class QuestDefinition
    {
        public uint id;
        public ActivityItemList getList = new ActivityItemList();
    }
}

// Stand-in for the client's GrowGroup: holds what it is given.
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    public class GrowGroup : NoviceBaseGroup
    {
        public bool isOldFunctionReplaced;

        public void ReplaceOldFunction()
        {
            isOldFunctionReplaced = true;
        }

        public void RefreshTaskItemList()
        {
        }
    }
}

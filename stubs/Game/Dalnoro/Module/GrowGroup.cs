// Stand-in for the client's GrowGroup: holds what it is given.
// Left empty: RefreshTaskItemList (src's patch replaces it whole).
using Dalnoro.App.Activity;

namespace Dalnoro.Module
{
    public class GrowGroup : NoviceBaseGroup
    {
        public bool isOldFunctionReplaced;
        private UIScrollView _typeSv;
        private UIScrollView _taskSv;

        protected void Awake()
        {
            ViewParts.Fill(this);
        }

        public void ReplaceOldFunction()
        {
            isOldFunctionReplaced = true;
        }

        public void RefreshTaskItemList()
        {
        }
    }
}

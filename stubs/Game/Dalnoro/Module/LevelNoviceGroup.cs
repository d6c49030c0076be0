// Stand-in for the client's LevelNoviceGroup: a seven-day style novice group (SevenGroup); nothing is drawn.
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    public class LevelNoviceGroup : SevenGroup
    {
        protected new void Awake()
        {
            base.Awake();
        }

        public new void RefreshTaskItemList()
        {
            base.RefreshTaskItemList();
        }
    }
}

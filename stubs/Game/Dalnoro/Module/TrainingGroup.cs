// Stand-in for the client's TrainingGroup: a level-novice style group (LevelNoviceGroup); nothing is drawn.
namespace Dalnoro.Module
{
    public class TrainingGroup : LevelNoviceGroup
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

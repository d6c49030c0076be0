/*
 * Adds one quest step per gear play event. Init removes the handler before adding it so it is
 * never subscribed twice.
 */
namespace Dalnoro.App.Quest
{
    using Dalnoro.App.Gear;

    public class GearJoinQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            GearManager.OnPlay -= OnPlay;
            GearManager.OnPlay += OnPlay;
        }

        void OnPlay()
        {
            SetProcessComplete(this._info.CurrentStep + 1L);
        }

        public override void Destroy()
        {
            base.Destroy();
            GearManager.OnPlay -= OnPlay;
        }
    }
}

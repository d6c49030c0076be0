/*
 * Three quest processes that advance on won fights in the Taixu mirage mine, each for one fight
 * type: escape, saving others or slave. Each subscribes to the static
 * TaiXuMirageMineManager.OnFightSuccess event in Init and unsubscribes in Destroy. The static
 * event holds a reference to the process until Destroy runs. Every win of the matching type raises
 * the step by one, and losses or other fight types change nothing.
 */
using Dalnoro.App.Duplicate;
using Dalnoro.App.TaixuMirage;

namespace Dalnoro.App.Quest
{ 
    public class TaixuMineTotalEscapeQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
                TaiXuMirageMineManager.OnFightSuccess += OnFightSuccess;
        }

        public override void Destroy()
        {
            base.Destroy();
            TaiXuMirageMineManager.OnFightSuccess -= OnFightSuccess;
        }

        /// <summary>
        /// Only a won Escape fight counts. Step 2 becomes 3 after one win, and each later win adds
        /// one more.
        /// </summary>
        private void OnFightSuccess(TaiXuMirageMineFightType type,bool win)
        {
            if (type == TaiXuMirageMineFightType.Escape)
            {
                if (win)
                {
                    SetProcessComplete(this.Info.CurrentStep + 1);
                }         
            }
        }

    }
    public class TaixuMineTotalSaveQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);
            TaiXuMirageMineManager.OnFightSuccess += OnFightSuccess;
        }

        public override void Destroy()
        {
            base.Destroy();
            TaiXuMirageMineManager.OnFightSuccess -= OnFightSuccess;
        }

        /// <summary>
        /// Only a won SaveOther fight counts, raising the step by one per win.
        /// </summary>
        private void OnFightSuccess(TaiXuMirageMineFightType type, bool win)
        {
            if (type == TaiXuMirageMineFightType.SaveOther)
            {
                if (win)
                {
                    SetProcessComplete(Info.CurrentStep + 1);
                }
            }
        }
    }

    public class TaixuMineTotalSlaveQuestProcess : BaseQuestProcess
    {
        public override void Init(QuestInfo info)
        {
            base.Init(info);

            TaiXuMirageMineManager.OnFightSuccess += OnFightSuccess;
        }

        public override void Destroy()
        {
            base.Destroy();
            TaiXuMirageMineManager.OnFightSuccess -= OnFightSuccess;
        }

        /// <summary>
        /// Only a won Slave fight counts, raising the step by one per win.
        /// </summary>
        private void OnFightSuccess(TaiXuMirageMineFightType type, bool win)
        {
            if (type == TaiXuMirageMineFightType.Slave)
            {
                if (win)
                {
                    SetProcessComplete(Info.CurrentStep + 1);
                }
            }
        }

    }
}

// Stand-in for the client's BaseQuestProcess: tracks the progress of one quest, kept on the QuestInfo it was given.
// Left empty: Destroy (a virtual member src's processes override: base default).
using System;

namespace Dalnoro.App.Quest
{
    public class BaseQuestProcess
    {
        // Raised when a process sets a quest's progress, with the quest.
        public static Action<QuestInfo> OnProcessChanged;

        protected QuestInfo _info;

        public QuestInfo Info
        {
            get { return _info; }
        }

        public virtual void Init(QuestInfo info)
        {
            _info = info;
        }

        public virtual void Destroy()
        {
        }

        public virtual void SetProcessComplete(long process)
        {
            if (_info == null)
            {
                return;
            }
            _info.CurrentStep = process;
            OnProcessChanged?.Invoke(_info);
        }
    }
}

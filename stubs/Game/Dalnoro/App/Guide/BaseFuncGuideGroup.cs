// Stand-in for the client's BaseFuncGuideGroup: one function guide, run step by step by its queue controller.
// Left empty: IsCanPass (a virtual member src's guides override: base default).
using System;

namespace Dalnoro.App.Guide
{
    public class BaseFuncGuideGroup
    {
        // Raised with the guide id when a guide is marked complete.
        public static Action<uint> OnGuideComplete;

        private uint _id;
        public GuideQueueController controller;
        public GuideStartCheck checker;
        public bool isComplete;
        public bool isPlaying;

        public BaseFuncGuideGroup(uint id)
        {
            _id = id;
            checker = new GuideStartCheck(id);
            controller = new GuideQueueController(id);
        }

        public uint id
        {
            get { return _id; }
        }

        public virtual bool IsCheckCanStart()
        {
            return !isComplete;
        }

        public virtual bool IsCanPass()
        {
            return false;
        }

        public virtual bool IsCanStarGuide()
        {
            return IsCheckCanStart();
        }

        public virtual void Start()
        {
            isPlaying = true;
            controller.Start();
        }

        // After the last step the guide ends.
        public virtual void GoToNextGuide()
        {
            if (!controller.Next())
            {
                EndGuide();
            }
        }

        public virtual void EndGuide()
        {
            SetCompleteToToServer();
            if (GuideManager.currentFuncGuide == this)
            {
                GuideManager.ClearAll();
            }
        }

        public void SetCompleteToToServer()
        {
            isComplete = true;
            isPlaying = false;
            GuideManager.SetFuncGuideComplete(id);
            OnGuideComplete?.Invoke(id);
        }
    }
}

// Stand-in for the client's BaseFuncGuideGroup: one function guide, run step by step by its queue controller.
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
            if (controller == null)
            {
                controller = new GuideQueueController(id);
            }
            isPlaying = true;
        }

        public virtual void GoToNextGuide()
        {
            controller?.Next();
        }

        public virtual void EndGuide()
        {
            SetCompleteToToServer();
        }

        public void SetCompleteToToServer()
        {
            isComplete = true;
            isPlaying = false;
            OnGuideComplete?.Invoke(id);
        }
    }
}

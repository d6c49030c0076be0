// Stand-in for the client's BaseGuideCompleteCondition: what completes one step of a guide (its definition); Complete tells the guide.
using System;
using Dalnoro.Defined;

namespace Dalnoro.App.Guide
{
    public class BaseGuideCompleteCondition
    {
        public GuideCompleteDefinition def;
        public Action<GuideCompleteDefinition> onComplete;

        public BaseGuideCompleteCondition(GuideCompleteDefinition def)
        {
            this.def = def;
        }

        public void Complete()
        {
            onComplete?.Invoke(def);
        }
    }
}

// Stand-in for the client's CommonFuncGuide: a function guide driven by its complete conditions.
using Dalnoro.Defined;

namespace Dalnoro.App.Guide
{
    public class CommonFuncGuide : BaseFuncGuideGroup
    {
        public GuideCompleteDefinition lastCondition;
        public int lastErrorCode;

        public CommonFuncGuide(uint id) : base(id)
        {
        }

        protected void OnConditionComplete()
        {
            GoToNextGuide();
        }

        protected void OnConditionComplete(GuideCompleteDefinition def)
        {
            lastCondition = def;
            OnConditionComplete();
        }

        private void SocketConnection_OnResultError(int errorCode)
        {
            lastErrorCode = errorCode;
        }
    }
}

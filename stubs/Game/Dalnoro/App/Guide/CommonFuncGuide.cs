// Stand-in for the client's CommonFuncGuide: a function guide driven by its complete conditions; while it plays it hears the
// server's errors (SocketConnection.OnResultError).
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.Defined;

namespace Dalnoro.App.Guide
{
    public class CommonFuncGuide : BaseFuncGuideGroup
    {
        public GuideCompleteDefinition lastCondition;
        public int lastErrorCode;
        public List<BaseGuideCompleteCondition> conditions = new List<BaseGuideCompleteCondition>();

        public CommonFuncGuide(uint id) : base(id)
        {
        }

        // The guide's complete conditions are built as it starts: the hot-fix's for a definition, else the client's own.
        public override void Start()
        {
            conditions.Clear();
            foreach (GuideCompleteDefinition def in GuideManager.completeDefinitions)
            {
                if (def.id == id)
                {
                    BaseGuideCompleteCondition condition = GlobalLogic.hotfix != null ? GlobalLogic.hotfix.GetCompleteCondition(def) : null;
                    condition = condition ?? new BaseGuideCompleteCondition(def);
                    condition.onComplete = OnConditionComplete;
                    conditions.Add(condition);
                }
            }
            SocketConnection.OnResultError -= SocketConnection_OnResultError;
            SocketConnection.OnResultError += SocketConnection_OnResultError;
            base.Start();
        }

        // The guide hears the server's errors from its start to its end.
        public override void EndGuide()
        {
            SocketConnection.OnResultError -= SocketConnection_OnResultError;
            base.EndGuide();
        }

        // Goes on to the next step itself (not through GoToNextGuide, which subclasses route here to skip a step).
        protected void OnConditionComplete()
        {
            if (!controller.Next())
            {
                EndGuide();
            }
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

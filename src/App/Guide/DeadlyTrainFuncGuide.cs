/*
 * Lets the DeadlyTrain guide start only while DeadlyTrainManager reports the feature open and no
 * hero list has been set yet. After that, the base class checks decide.
 */
using Dalnoro.App.DeadlyTrain;

namespace Dalnoro.App.Guide
{
    public class DeadlyTrainFuncGuide : CommonFuncGuide
    {
        public DeadlyTrainFuncGuide(uint id) : base(id)
        {
        }

        public override bool IsCheckCanStart()
        {
            if (!DeadlyTrainManager.isOpening)
                return false;

            if (DeadlyTrainManager.isSetHeroList)
                return false;

            return base.IsCheckCanStart();
        }
    }
}

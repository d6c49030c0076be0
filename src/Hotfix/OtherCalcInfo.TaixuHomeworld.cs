using Qingame.Collections;
using Dalnoro.App.Unit;

namespace Dalnoro.Hotfix
{
    public partial class OtherCalcInfo
    {
        /// <summary>
        /// The Taixu building bonus, added as HotUnitAttributeUtil adds it for the unit in
        /// unitParam.
        /// </summary>
        private void CalaTaixuAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            ClassPrivateTool.CallStaticMethod(typeof(HotUnitAttributeUtil), "CalaTaixuAttr", fixedAttr, unitParam);
        }

        /// <summary>
        /// The homeworld furniture bonus, added as HotUnitAttributeUtil adds it for the unit in
        /// unitParam.
        /// </summary>
        private void CalaHomeworldAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            ClassPrivateTool.CallStaticMethod(typeof(HotUnitAttributeUtil), "CalaHomeworldAttr", fixedAttr, unitParam);
        }
    }
}

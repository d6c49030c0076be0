/*
 * Holds optional extra sources for a unit's attribute calculation, namely pet info plus untyped
 * Taixu and Home info, and folds them into a fixed attribute table. CalaAttr applies each source
 * that is non-null, in the order pet, Taixu, clothes, Home. Clothes attributes are applied on
 * every call.
 */
using System.Collections.Generic;
using Qingame.Collections;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Mount;

namespace Dalnoro.Hotfix
{
    public partial class OtherCalcInfo
    {
        public PetNewInfo petInfo;

        public object TaixuInfo;

        public object HomeInfo;

        public void CalaAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            if (petInfo != null)
            {
                CalaPetAttr(fixedAttr, unitParam);
            }
            if (TaixuInfo != null)
            {
                CalaTaixuAttr(fixedAttr, unitParam);
            }
            HotUnitAttributeUtil.CalaClothesAttr(fixedAttr, unitParam);
            if (HomeInfo != null)
            {
                CalaHomeworldAttr(fixedAttr, unitParam);
            }
        }

        /// <summary>
        /// Adds the pet's attributes straight into fixedAttr and then removes the Pet entry from
        /// unitParam.dict.
        /// </summary>
        private void CalaPetAttr(DoubleTable fixedAttr, UnitParam unitParam)
        {
            PetNewInfo info = petInfo;
            if (info == null)
            {
                return;
            }
            App.Util.NewPetCalculateUtil.AddPetAttr(info, fixedAttr, true, true);
            unitParam.dict.Remove("Pet");
        }

        /// <summary>
        /// Static, so one dictionary is shared by every instance.
        /// </summary>
        public static Dictionary<uint, int> suitTempDic = new Dictionary<uint, int>();
    }
}

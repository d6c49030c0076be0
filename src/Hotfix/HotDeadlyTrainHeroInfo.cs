/*
 * Replaces DeadlyTrainHeroInfo.TransformFromProto to apply clothes data from the proto object
 * after the base conversion. A ClothesShow entry, when present, sets the shown clothes directly
 * and takes precedence. Otherwise the shown clothes follow Clothes and IsShowClo, and skinId is
 * set whenever the Clothes definition is found.
 */
using Qingame.Sproto;
using wxb;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(DeadlyTrainHeroInfo))]
    class HotDeadlyTrainHeroInfo
    {
        private static wxb.Hotfix __Hotfix_TransformFromProto;

        [ReplaceFunction]
        public static DeadlyTrainHeroInfo TransformFromProto(SpObject spObject, DeadlyTrainHeroInfo info = null)
        {
            // The base conversion builds or fills the info object first, and the clothes fields
            // below are applied to whatever it returns.
            var infoTemp = __Hotfix_TransformFromProto.Invoke(null, spObject, info) as DeadlyTrainHeroInfo;

            var isShowClo = false;
            if (spObject["ClothesShow"] != null)
            {
                isShowClo = true;
                HotHeroInfo.SetHeroShowClothes(infoTemp, spObject["ClothesShow"].AsUint());
            }

            if (spObject["Clothes"] != null)
            {
                var clothDefId = spObject["Clothes"].AsUint();
                var cloDef = ClothesDefined.GetInstance().GetDefinition(clothDefId);
                if (cloDef != null)
                {
                    // Example: with Clothes present, no ClothesShow and IsShowClo true, the shown
                    // clothes become 0. If IsShowClo is missing or false, they become the clothes'
                    // skin id.
                    if (!isShowClo)
                    {
                        var tempShow = false;
                        if (spObject["IsShowClo"] != null)
                        {
                            tempShow = spObject["IsShowClo"].AsBoolean();
                        }
                        if (tempShow)
                        {
                            HotHeroInfo.SetHeroShowClothes(infoTemp, 0);
                        }
                        else
                        {
                            HotHeroInfo.SetHeroShowClothes(infoTemp, cloDef.skinDefinition.id);
                        } 
                    }
                    // This is set even when ClothesShow chose the shown clothes, so skinId and the
                    // shown clothes can differ.
                    infoTemp.skinId = cloDef.skinDefinition.id;
                }
            }

            return infoTemp;
        }
    }
}

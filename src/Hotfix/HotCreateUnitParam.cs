using Dalnoro.App.Faeries;
using Dalnoro.App.Guild;
using Dalnoro.App.Pet;
using Dalnoro.App.Unit;
using Dalnoro.App.User;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Dalnoro.Module;
using Dalnoro.Utils;
using wxb;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Notify;
using Dalnoro.App.Utils;
using Dalnoro.App.Award;
using Dalnoro.App;
using Dalnoro.App.Rank;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.App.Util;


namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(CreateUnitParam))]
    [AutoInitAndRelease]
    public class HotCreateUnitParam
    {
        /// <summary>
        /// This replaces ParseExtend entirely and does nothing when either argument is null.
        /// </summary>
        [ReplaceFunction]
        static void ParseExtend(UnitParam param, HeroInfo heroInfo)
        {
            if (heroInfo != null && param!=null)
            {
                // "Taixu" is always set to true for units built through this path.
                param.dict["Taixu"] = true;
                param.dict["Uid"] = heroInfo.uid;
                // "Pet" is consumed from passHotData after it is copied. A second ParseExtend for
                // the same hero gets no pet unless it is set again.
                if (heroInfo.passHotData.ContainsKey("Pet"))
                {
                    param.dict["Pet"] = heroInfo.passHotData["Pet"];
                    heroInfo.passHotData.Remove("Pet");
                }

                ClothesInfo skinList = NewSkinManager.GetSkinInfo(heroInfo);
                if (skinList != null)
                {
                    param.dict["Clothes"] = skinList;
                }


                // These values are copied even when empty, so readers of the dict always find the
                // key.
                param.dict["EnergizeSkills"] = heroInfo.energizeSkills;


                param.dict["ResearchExtend"] = ResearchExtendManager.infoList;

                FaeriesInfo faeriesInfo = FaeriesManager.GetMyHeroFaeriesInfo(heroInfo);
                // The faeries entries are added only when a definition exists. Readers must allow
                // for both keys being absent.
                if (faeriesInfo != null && faeriesInfo.def != null)
                {
                    param.dict[FaeriesManager.FaeriesUid] = faeriesInfo;
                    param.dict[FaeriesManager.FaeriesEx] = HotfixHeroUtil.IsCanFaeriesEx(faeriesInfo.adDef, heroInfo);
                }

                param.dict["Fetter"] = HeroFetterManager.GetActiveInfo();

                param.dict[PetSkinManager.PetSkinAtlas] = PetSkinManager.ActivationAtlasAttr();
            }

        }

        /// <summary>
        /// This builds a unit from explicit guild research data instead of the manager's list. The
        /// two 1 arguments are passed as fixed values.
        /// </summary>
        public static void CreateUnitParamOther(UnitParam param, HeroInfo heroInfo, List<GuildResearchInfo> guildResearchList)
        {
            CreateUnitParam.CreateUnitParamAfferent(param, heroInfo.unitId, heroInfo.definition, heroInfo.rankDef, heroInfo.dataDef, heroInfo.level, heroInfo.rank, heroInfo.advanced, heroInfo.equipTotalList, 1 ,1, heroInfo.degreeLevel, guildResearchList);

            ClothesInfo skinList = NewSkinManager.GetSkinInfo(heroInfo);
            if (skinList != null)
            {
                param.dict["Clothes"] = skinList;
            }

            // emptyHotObject may be null, so it is checked before the key lookup.
            if (heroInfo.emptyHotObject != null && heroInfo.emptyHotObject.ContainsKey("PetFull"))
            {
                param.dict["PetFull"] = heroInfo.emptyHotObject["PetFull"];
            }

            param.dict["EnergizeSkills"] = heroInfo.energizeSkills;
        }
    }
}

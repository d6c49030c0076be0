/*
 * Replaces ArenaDefenceInfo.CreateFromProto. It runs the original through the stored hotfix
 * delegate, then reads extra fields from the same proto object. Every hero gets the userId and an
 * IsHideHero flag written to passHotData as "1" or "0". An optional PetList is turned into
 * PetNewInfo objects, each with dependents built from its FamilyList entries. The list is stored
 * in info.emptyHotObject["PetList"], and each hero's emptyHotObject["PetFull"] is also set.
 */
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [wxb.ReplaceType(typeof(ArenaDefenceInfo))]
    class HotArenaDefenceInfo
    {
        /// <summary>
        /// Holds the original CreateFromProto. Because that method is static, it is invoked with a
        /// null target.
        /// </summary>
        private static wxb.Hotfix __Hotfix_CreateFromProto;

        [ReplaceFunction]
        public static ArenaDefenceInfo CreateFromProto(SpObject obj, int fightWayType, uint userId, string name)
        {
            ArenaDefenceInfo info = HotArenaDefenceInfo.__Hotfix_CreateFromProto.Invoke(null, obj, fightWayType, userId, name) as ArenaDefenceInfo;

            // A missing IsHideHero field leaves the flag false, so heroes get "0".
            bool isHideHero = false;
            if (obj["IsHideHero"] != null)
            {
                isHideHero = obj["IsHideHero"].AsBoolean();
            }

            foreach (HeroInfo heroInfo in info.heros)
            {
                heroInfo.userId = userId;
                heroInfo.passHotData["IsHideHero"] = isHideHero ? "1" : "0";
            }

            // Without PetList, emptyHotObject gets no "PetList" entry at all.
            if (obj["PetList"] != null)
            {
                SpObject[] petSpobjects = SpUtil.ToSpObjectArray(obj["PetList"]);
                List<PetNewInfo> mixedPetList = new List<PetNewInfo>();
                for (int i = 0; i < petSpobjects.Length; i++)
                {
                    SpObject petSpobject = petSpobjects[i];
                    PetNewInfo mixePetInfo = new PetNewInfo();
                    mixePetInfo.IsHideHero = isHideHero;
                    if (petSpobject["Uid"] != null)
                    {
                        mixePetInfo.uid = petSpobject["Uid"].AsUint();
                    }
                    if (petSpobject["Id"] != null)
                    {
                        mixePetInfo.petId = petSpobject["Id"].AsUint();
                    }
                    if (petSpobject["Level"] != null)
                    {
                        mixePetInfo.level = petSpobject["Level"].AsUint();
                    }
                    if (petSpobject["Advanced"] != null)
                    {
                        mixePetInfo.advance = petSpobject["Advanced"].AsUint();
                    }
                    if (petSpobject["CellIndex"] != null)
                    {
                        mixePetInfo.cellIndex = petSpobject["CellIndex"].AsInt();
                    }
                    // A skin is applied only when both its id and its level are present.
                    if (petSpobject["PetSkinId"] != null && petSpobject["PetSkinLv"] != null)
                    {
                        mixePetInfo.otherPlayerPetSkinId = petSpobject["PetSkinId"].AsUint();
                        mixePetInfo.otherPlayerPetSkinLevel = (byte)petSpobject["PetSkinLv"].AsByte();
                    }
                    if (petSpobject["FamilyList"] != null)
                    {
                        foreach (SpObject petChild in SpUtil.ToSpObjectArray(petSpobject["FamilyList"]))
                        {
                            // Family entries without Pos are skipped entirely.
                            if (petChild["Pos"] != null)
                            {
                                // Each dependent keeps the outer pet's uid as mainId and builds
                                // its own PetNewInfo from the child fields. The dependent's level
                                // comes from "Level", while the child pet's level comes from
                                // "LevelPet". The child's uid is written to both objects.
                                PetNewDependentsInfo mixePetDependentsInfo = new PetNewDependentsInfo();
                                PetNewInfo mainMixePetInfo = new PetNewInfo();
                                mixePetDependentsInfo.mainId = mixePetInfo.uid;
                                mixePetDependentsInfo.pos = petChild["Pos"].AsUint();
                                if (petChild["Uid"] != null)
                                {
                                    mixePetDependentsInfo.uid = petChild["Uid"].AsUint();
                                    mainMixePetInfo.uid = mixePetDependentsInfo.uid;
                                }
                                if (petChild["Level"] != null)
                                {
                                    mixePetDependentsInfo.level = petChild["Level"].AsUint();
                                }
                                if (petChild["SkillPos"] != null)
                                {
                                    mixePetDependentsInfo.skillPos = petChild["SkillPos"].AsInt();
                                }
                                if (petChild["Id"] != null)
                                {
                                    mainMixePetInfo.petId = petChild["Id"].AsUint();
                                }
                                if (petChild["Advanced"] != null)
                                {
                                    mainMixePetInfo.advance = petChild["Advanced"].AsUint();
                                }
                                if (petChild["LevelPet"] != null)
                                {
                                    mainMixePetInfo.level = petChild["LevelPet"].AsUint();
                                }
                                if (petChild["PetSkinId"] != null && petChild["PetSkinLv"] != null)
                                {
                                    mainMixePetInfo.otherPlayerPetSkinId = petChild["PetSkinId"].AsUint();
                                    mainMixePetInfo.otherPlayerPetSkinLevel = (byte)petChild["PetSkinLv"].AsByte();
                                }
                                // The outer pet goes to SetMainInfo and the child's pet data goes
                                // to SetInfo.
                                mixePetDependentsInfo.SetMainInfo(mixePetInfo);
                                mixePetDependentsInfo.SetInfo(mainMixePetInfo);
                                mixePetInfo.dependents.Add(mixePetDependentsInfo);
                            }

                        }
                    }
                    // This runs once per pet and overwrites "PetFull" each time, so after the loop
                    // every hero holds the last pet in PetList.
                    foreach (HeroInfo heroInfo in info.heros)
                    {
                        if (heroInfo.emptyHotObject == null)
                        {
                            heroInfo.emptyHotObject = new Dictionary<string, object>();
                        }
                        heroInfo.emptyHotObject["PetFull"] = mixePetInfo;
                    }
                    mixedPetList.Add(mixePetInfo);
                }
                // The dictionary is created only when missing, so entries the original may have
                // set are kept.
                if (info.emptyHotObject == null)
                {
                    info.emptyHotObject = new Dictionary<string, object>();
                }
                info.emptyHotObject["PetList"] = mixedPetList;
            }
            return info;
        }
    }
}

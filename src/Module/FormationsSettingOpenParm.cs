/*
 * Carries what a formation-setting screen needs: the formations to show, hero and pet lists, the
 * team's fight parameters, save callbacks and editing flags. Its virtual lookups return null or 0,
 * so a subclass overrides the ones its screen uses. ThroneArenaFormationItem reads power, heroes
 * and pets only through these methods.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class FormationsSettingOpenParm
    {
        public List<FightSettingInfo> dataSource;

        public List<HeroInfo> heroList;

        public List<PetNewInfo> petList;

        //队伍参数
        public FightParam fightParam;

        /// <summary>
        /// 英雄排序,如果不传则是从0开始
        /// </summary>
        public Comparison<HeroInfo> heroSort;
        public System.Action onClickSave;
        public System.Action onClickPetSave;

        /// <summary>
        /// Defaults to true. When false, ThroneArenaFormationItem ignores the clicks and drags that
        /// would change heroes or pets.
        /// </summary>
        public bool canSetHeroAndPet = true;
        public bool backRoad;

        public bool isMirror;
        public virtual FightSettingInfo GetFormation(int index)
        {
            return null;
        }
        public virtual FightMirrorInfo GetMirrorFormaiton(int index)
        {
            return null;
        }
        public virtual HeroInfo GetHeroByUid(uint uid)
        {
            return null;
        }
        public virtual PetNewInfo GetPetByUid(uint uid)
        {
            return null;
        }
        public virtual long GetFightPower(FightSettingInfo formation)
        {
            return 0;
        }
        public virtual List<HeroInfo> GetHeroList(FightSettingInfo info)
        {
            return null;
        }

        public Dictionary<string, object> hotDic;
    }
}

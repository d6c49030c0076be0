/*
 * Holds boss activity state: the boss id, the best damage, two test flags, a fight count with the
 * last fight time, the activity, the selectable heroes, the chosen heroes (starting as an empty
 * list) and the pet.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.App.Activity
{
    public class ActivityTimeLimitBossData
    {
        public uint id;
        public long maxDamage;
        public bool testWin;
        public bool testHaveGetted;

       
        public DateTime lastFightTime;
        public int alreadyFightCount;

        public ActivityInfo activityInfo;

        /// <summary>
        /// 所有可选的英雄信息
        /// </summary>
        public List<HeroInfo> heroList;
        /// <summary>
        /// 已选中的英雄（最多3个）
        /// </summary>
        public List<HeroInfo> choosList = new List<HeroInfo>();
        /// <summary>
        /// 上阵宠物
        /// </summary>
        public PetNewInfo pet;
    }
}

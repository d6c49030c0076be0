/*
 * Replaces formation save and load for FightSettingHandler in several game modes. Snow zone, sand
 * green, hero path PVE and new mystery append keep their formations in lazily created static
 * caches. Saving copies the handler's parsed formation into the cache, and loading clears the
 * handler, restores its limits and re-inserts heroes resolved through each mode's manager. Fair
 * arena reads its formations from, and saves them through, FairArenaManager. The timed boss test
 * places heroes fixed by the activity. Any other scene type goes to the first registered
 * ModuleFightSettingHandler that claims it, and otherwise to the stored hook. Clear drops all four
 * caches and resets HeroLegendSetting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.FairArena;
using Dalnoro.App.Fight;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Item;
using Dalnoro.App.Property;
using Dalnoro.App.SnowZone;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [wxb.AutoInitAndRelease]
    [wxb.ReplaceType(typeof(FightSettingHandler))]
    public class HotFightSettingHandler
    {
        /// <summary>
        /// Per-mode formation caches: each is built empty on first read through its property,
        /// replaced whole by its setter and set to null by Clear.
        /// </summary>
        static FightSettingInfo _snowZoneInfo;

        static FightSettingInfo _sandGreenInfo;

        static FightSettingInfo _heroPathInfo;

        static FightSettingInfo _newMysteryAppend;

        static wxb.Hotfix __Hotfix_SaveToServer;

        static wxb.Hotfix __Hotfix_LoadFromServer;

        static wxb.Hotfix __Hotfix_LoadFromFightSettingParams;

        /// <summary>
        /// Nulling the caches means the next property read returns a new empty formation, not the
        /// old contents.
        /// </summary>
        public static void Clear()
        {
            _snowZoneInfo = null;
            _sandGreenInfo = null;
            _heroPathInfo = null;
            _newMysteryAppend = null;
            HeroLegendSetting.Clear();
        }

        public static void SetSnowZoneInfo(FightSettingInfo settingInfo)
        {
            // A null passed here becomes an empty formation on the next read of snowZoneInfo.
            _snowZoneInfo = settingInfo;
        }

        /// <summary>
        /// Never returns null: a missing cache is replaced by an empty FightSettingInfo, which
        /// later reads keep returning.
        /// </summary>
        public static FightSettingInfo snowZoneInfo 
        {
            get 
            {
                if (_snowZoneInfo == null)
                {
                    _snowZoneInfo = new FightSettingInfo();
                }
                return _snowZoneInfo;
            }
        }

        public static void SetSandGreenInfo(FightSettingInfo settingInfo)
        {
            _sandGreenInfo = settingInfo;
        }

        /// <summary>
        /// Same lazy creation as snowZoneInfo, for the sand green cache.
        /// </summary>
        public static FightSettingInfo sandGreenInfo 
        {
            get 
            {
                if(_sandGreenInfo == null)
                {
                    _sandGreenInfo = new FightSettingInfo();
                }
                return _sandGreenInfo;
            }
        }
        
        public static void SetHeroPathPVEInfo(FightSettingInfo settingInfo)
        {
            _heroPathInfo = settingInfo;
        }
        
        /// <summary>
        /// Same lazy creation as snowZoneInfo, for the hero path PVE cache.
        /// </summary>
        public static FightSettingInfo heroPathPVEInfo 
        {
            get 
            {
                if(_heroPathInfo == null)
                {
                    _heroPathInfo = new FightSettingInfo();
                }
                return _heroPathInfo;
            }
        }
        
        /// <summary>
        /// Same lazy creation as snowZoneInfo, for the new mystery append cache.
        /// </summary>
        public static FightSettingInfo NewMysteryAppend
        {
            get
            {
                if (_newMysteryAppend == null)
                {
                    _newMysteryAppend = new FightSettingInfo();
                }
                return _newMysteryAppend;
            }
        }

        public static void SetNewMysteryApeendInfo(FightSettingInfo settingInfo)
        {
            // A null here becomes an empty formation on the next read of NewMysteryAppend.
            _newMysteryAppend = settingInfo;
        }

        /// <summary>
        /// Checked in list order by SaveToServer and LoadFromServer for scene types that none of
        /// their explicit branches match; the first handler that claims a type wins.
        /// </summary>
        public static List<ModuleFightSettingHandler> moduleFightSettingHandlers = new List<ModuleFightSettingHandler>();

        /// <summary>
        /// Reset through its own Clear whenever Clear above runs.
        /// </summary>
        public static LocalFightFomation HeroLegendSetting = new LocalFightFomation();

        [wxb.ReplaceFunction]
        static bool SaveToServer(FightSettingHandler handler, int sceneType)
        {
            // Both snow zone types share one cache; the formation goes only into that cache and
            // false is returned.
            if(sceneType == FightSceneType.SNOW_ZONE || sceneType == FightSceneType.SNOW_ZONE_SKIP)
            {
                // ParseToFightSettingParams is private on the handler and is called by reflection;
                // a null or non-FightSettingInfo result leaves info null.
                FightSettingInfo info = ClassPrivateTool.CallPrivateMethod(handler, "ParseToFightSettingParams", new object[] { sceneType }) as FightSettingInfo;
                // The cache is emptied before the null check, so a parse that gives null or an
                // empty list leaves an empty formation rather than the previous one.
                snowZoneInfo.list.Clear();
                if (info != null && info.list != null && info.list.Count != 0)
                {
                    snowZoneInfo.list.AddRange(info.list);
                }
                return false;
            }
            else if(sceneType == FightSceneType.SAND_GREEN || sceneType == FightSceneType.SAND_GREEN_SKIP)
            {
                // Same copy-into-cache steps as the snow zone branch, for both sand green types.
                FightSettingInfo info = ClassPrivateTool.CallPrivateMethod(handler, "ParseToFightSettingParams", new object[] { sceneType }) as FightSettingInfo;
                sandGreenInfo.list.Clear();
                if (info != null && info.list != null && info.list.Count != 0)
                {
                    sandGreenInfo.list.AddRange(info.list);
                }
                return false;
    
            }
            else if(sceneType == FightSceneType.FAIR_ARENA3 || sceneType == FightSceneType.FAIR_ARENA)
            {
                // The stored formation is compared with one rebuilt from the handler's current
                // heroes plus the stored or cached pet.
                FightSettingInfo tmp = FairArenaManager.GetFormation(sceneType);
                FightSettingInfo param = HotfixFairParseToFightSettingParams(handler, sceneType);
  
                bool isEqual = FightUtil.IsSettingModifier(tmp, param);
                // Only when IsSettingModifier reports true is the new formation saved through
                // FairArenaManager and true returned; otherwise nothing is saved.
                if(isEqual == true)
                {
                    FairArenaManager.SaveFormations(sceneType, param);
                    return true;
                }
                
                return false;
            }
            else if(sceneType == FightSceneType.ACTIVITY_TIMELIMIT_BOSS_TEST)
            {
                //系统自动配置的
                return false;
            }
            else if(sceneType == FightSceneType.HEROPATH_PVE)
            {
                // Same copy-into-cache steps as the snow zone branch, followed by a save through
                // HeroPathPVEManager after the cache is updated.
                FightSettingInfo info = ClassPrivateTool.CallPrivateMethod(handler, "ParseToFightSettingParams", new object[] { sceneType }) as FightSettingInfo;
                heroPathPVEInfo.list.Clear();
                if (info != null && info.list != null && info.list.Count != 0)
                {
                    heroPathPVEInfo.list.AddRange(info.list);
                }
                HeroPathPVEManager.SaveFightSetting();
                return false;
            }
            else if (sceneType == FightSceneType.NEW_MYSTERY_APPEND)
            {
                // Same copy-into-cache steps, then NewMysteryAppendManager.SaveFightSetting runs
                // after the cache is updated.
                FightSettingInfo info = ClassPrivateTool.CallPrivateMethod(handler, "ParseToFightSettingParams", new object[] { sceneType }) as FightSettingInfo;
                NewMysteryAppend.list.Clear();
                if (info != null && info.list != null && info.list.Count != 0)
                {
                    NewMysteryAppend.list.AddRange(info.list);
                }
                NewMysteryAppendManager.SaveFightSetting();
                return false;
            }
            else 
            {
                // The first module handler that claims the type returns its result directly; later
                // handlers and the hook are not consulted.
                foreach (var sceneHandle in moduleFightSettingHandlers)
                {
                    if (sceneHandle.NeedHandleSaveToServer(sceneType))
                    {
                        return sceneHandle.SaveToServer(handler, sceneType);
                    }
                }
                // The hook's result is unboxed, so it must return a bool.
                return (bool)__Hotfix_SaveToServer.Invoke(handler, sceneType);
            }
        }

        //加载布阵
        [wxb.ReplaceFunction]
        public static void LoadFromServer(FightSettingHandler handler, FightParam fightParam)
        {
            // Each local mode clears the handler, then writes limitNum, limitPosition and maxNum
            // from fightParam into private fields by reflection, so they are set before any unit
            // is inserted.
            if (fightParam.fightWayType == FightSceneType.SNOW_ZONE_SKIP)
            {
                handler.Clear();
                global::ClassPrivateTool.SetPrivateField(handler, "_limitNum", fightParam.limitNum);
                global::ClassPrivateTool.SetPrivateField(handler, "_limitPosition", fightParam.limitPosition);
                global::ClassPrivateTool.SetPrivateField(handler, "_maxNum", fightParam.maxNum);
                HotfixLoadFromFightSettingParamsBySnowZone(handler);
            }
            else if(fightParam.fightWayType == FightSceneType.SAND_GREEN_SKIP)
            {
                handler.Clear();
                global::ClassPrivateTool.SetPrivateField(handler, "_limitNum", fightParam.limitNum);
                global::ClassPrivateTool.SetPrivateField(handler, "_limitPosition", fightParam.limitPosition);
                global::ClassPrivateTool.SetPrivateField(handler, "_maxNum", fightParam.maxNum);
                HotfixLoadFromFightSettingParamsBySandGreen(handler);
            }
            else if(fightParam.fightWayType == FightSceneType.FAIR_ARENA3 || fightParam.fightWayType == FightSceneType.FAIR_ARENA)
            {
                // Both fair arena types read the stored formation for the exact type passed in.
                handler.Clear();
                global::ClassPrivateTool.SetPrivateField(handler, "_limitNum", fightParam.limitNum);
                global::ClassPrivateTool.SetPrivateField(handler, "_limitPosition", fightParam.limitPosition);
                global::ClassPrivateTool.SetPrivateField(handler, "_maxNum", fightParam.maxNum);

                HotfixLoadFromFightSettingParamsByFairArena(handler, fightParam.fightWayType);
            }
            else if(fightParam.fightWayType == FightSceneType.ACTIVITY_TIMELIMIT_BOSS_TEST)
            {
                handler.Clear();
                global::ClassPrivateTool.SetPrivateField(handler, "_limitNum", fightParam.limitNum);
                global::ClassPrivateTool.SetPrivateField(handler, "_limitPosition", fightParam.limitPosition);
                global::ClassPrivateTool.SetPrivateField(handler, "_maxNum", fightParam.maxNum);
                HotfixLoadFromFightSettingParamsByActivityTimeLimitBossTest(handler, fightParam);
            }
            else if(fightParam.fightWayType == FightSceneType.HEROPATH_PVE)
            {
                handler.Clear();
                global::ClassPrivateTool.SetPrivateField(handler, "_limitNum", fightParam.limitNum);
                global::ClassPrivateTool.SetPrivateField(handler, "_limitPosition", fightParam.limitPosition);
                global::ClassPrivateTool.SetPrivateField(handler, "_maxNum", fightParam.maxNum);
                HotfixLoadFromFightSettingParamsByHeroPathPVE(handler);
            }
            else if (fightParam.fightWayType == FightSceneType.NEW_MYSTERY_APPEND)
            {
                handler.Clear();
                global::ClassPrivateTool.SetPrivateField(handler, "_limitNum", fightParam.limitNum);
                global::ClassPrivateTool.SetPrivateField(handler, "_limitPosition", fightParam.limitPosition);
                global::ClassPrivateTool.SetPrivateField(handler, "_maxNum", fightParam.maxNum);
                HotfixLoadFromFightSettingParamsByNewMysteryAppend(handler);
            }
            else 
            {
                // Module handlers get a cleared handler but no limit fields copied; they must set
                // what they need themselves.
                foreach (var sceneHandle in moduleFightSettingHandlers)
                {
                    if (sceneHandle.NeedHandleLoadFromServer(fightParam))
                    {
                        handler.Clear();
                        sceneHandle.LoadFromServer(handler, fightParam);
                        return;
                    }
                }
                // The hook path receives the handler without a Clear from this method.
                __Hotfix_LoadFromServer.Invoke(handler, fightParam);
            }   
        }

        /// <summary>
        /// Inserts each non-zero uid that FairArenaManager can resolve at its stored cell; unknown
        /// uids are skipped, a null formation inserts nothing, and info.list must be non-null.
        /// </summary>
        private static void HotfixLoadFromFightSettingParamsByFairArena(FightSettingHandler handler, int fightWayType)
        {
            FightSettingInfo info = FairArenaManager.GetFormation(fightWayType);
            if(info != null)
            {
                for (int i = 0; i < info.list.Count; i++)
                {
                    FightPositionInfo data = info.list[i];
                    uint uid = data.uid;
                    if(uid != 0)
                    {
                        HeroInfo hero = FairArenaManager.GetHeroInfoByUid(uid);
                        if (hero != null)
                        {
                            handler.InsertUnit(FightSceneType.SNOW_ZONE_SKIP, data.cellIndex, hero, false, false);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Resolves each non-zero uid through SnowZoneManager; entries whose record or inner
        /// HeroInfo is missing are skipped.
        /// </summary>
        private static void HotfixLoadFromFightSettingParamsBySnowZone(FightSettingHandler handler)
        {
            if(snowZoneInfo != null)
            {
                for (int i = 0; i < snowZoneInfo.list.Count; i++)
                {
                    uint uid = snowZoneInfo.list[i].uid;
                    if(uid != 0)
                    {
                        HeroPathHeroInfo info = SnowZoneManager.GetHeroInfo(uid);
                        if (info != null && info.info != null)
                        {
                            handler.InsertUnit(FightSceneType.SNOW_ZONE_SKIP, snowZoneInfo.list[i].cellIndex, info.info, false, false);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Same as the snow zone load, resolving through SandGreenManager and inserting with
        /// SAND_GREEN_SKIP.
        /// </summary>
        private static void HotfixLoadFromFightSettingParamsBySandGreen(FightSettingHandler handler)
        {
            if(sandGreenInfo != null)
            {
                for (int i = 0; i < sandGreenInfo.list.Count; i++)
                {
                    uint uid = sandGreenInfo.list[i].uid;
                    if(uid != 0)
                    {
                        HeroPathHeroInfo info = SandGreenManager.GetHeroInfo(uid);
                        if (info != null && info.info != null)
                        {
                            handler.InsertUnit(FightSceneType.SAND_GREEN_SKIP, sandGreenInfo.list[i].cellIndex, info.info, false, false);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Inserts cached hero path positions, preferring the mode's own hero record and falling
        /// back to the player's roster hero.
        /// </summary>
        private static void HotfixLoadFromFightSettingParamsByHeroPathPVE(FightSettingHandler handler)
        {
            if(heroPathPVEInfo != null)
            {
                for (int i = 0; i < heroPathPVEInfo.list.Count; i++)
                {
                    uint uid = heroPathPVEInfo.list[i].uid;
                    if(uid != 0)
                    {
                        HeroPathHeroInfo info = HeroPathPVEManager.GetHeroInfo(uid);
                        // A living record with an inner HeroInfo is used; a missing record, a
                        // missing HeroInfo or a dead hero goes to the else branch.
                        if(info != null && info.info != null && !info.isDie)
                        {
                            // Heroes with fetters (count above 0) are never placed.
                            if(HotHeroInfo.GetHeroFetters(info.info) <= 0)
                            {
                                // The level limit is waived for uids above
                                // HeroPathPVEManager.UidAdd: with a limit of 60, a level 40 hero
                                // is placed only if its uid exceeds UidAdd.
                                if(info.info.level >= ProjectDefined.GetInstance().heroPathHeroLevelLimit || info.info.uid > HeroPathPVEManager.UidAdd)
                                {
                                    handler.InsertUnit(FightSceneType.HEROPATH_PVE, heroPathPVEInfo.list[i].cellIndex, info.info, false, false);
                                }
                            }
                        }
                        //说明是替补队，存放的原始英雄数据
                        else
                        {
                            // Fallback to the player's roster by the same uid; here the level
                            // limit applies with no uid exception.
                            HeroInfo real=HeroManager.GetInfoByUid(uid);
                            if(HotHeroInfo.GetHeroFetters(real) <= 0)
                            {
                                if(real != null && real.level >= ProjectDefined.GetInstance().heroPathHeroLevelLimit)
                                {
                                    handler.InsertUnit(FightSceneType.HEROPATH_PVE, heroPathPVEInfo.list[i].cellIndex, real, false, false);
                                }
                                if(real == null)
                                {
                                    Debug.LogWarning("HotfixLoadFromFightSettingParamsByHeroPathPVE -> 不存在的英雄:"+uid);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Considers only uids NewMysteryAppendManager reports alive, and every placed hero must
        /// reach newMysteryAppend_HeroLimitLevel.
        /// </summary>
        private static void HotfixLoadFromFightSettingParamsByNewMysteryAppend(FightSettingHandler handler)
        {
            if (NewMysteryAppend != null)
            {
                for (int i = 0; i < NewMysteryAppend.list.Count; i++)
                {
                    uint uid = NewMysteryAppend.list[i].uid;
                    if (uid != 0 && NewMysteryAppendManager.IsAliveHero(uid))
                    {
                        // Uids above addHeroUidOffset are heroes added by the mode and need only
                        // the level check. Others come from HeroManager and must also have no
                        // fetters. With an offset of 1000, uid 1005 takes the first path and uid
                        // 12 the second.
                        if (uid > NewMysteryAppendManager.addHeroUidOffset)
                        {
                            HeroInfo addHero = NewMysteryAppendManager.GetAddHeroInfo(uid);
                            if (addHero != null && HotProjectDefined.newMysteryAppend_HeroLimitLevel <= addHero.level)
                            {
                                handler.InsertUnit(FightSceneType.NEW_MYSTERY_APPEND, NewMysteryAppend.list[i].cellIndex, addHero, false, false);
                            }
                        }
                        else
                        {
                            HeroInfo hero = HeroManager.GetInfoByUid(uid);
                            if (hero != null && HotHeroInfo.GetHeroFetters(hero) <= 0 && HotProjectDefined.newMysteryAppend_HeroLimitLevel <= hero.level)
                            {
                                handler.InsertUnit(FightSceneType.NEW_MYSTERY_APPEND, NewMysteryAppend.list[i].cellIndex, hero, false, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places only heroes HotHeroInfo.IsActivityFix accepts, each at the cell GetActivityFixPos
        /// gives. fightParam.extraInfo must be an ActivityInfo and the handler must return a
        /// non-null list.
        /// </summary>
        private static void HotfixLoadFromFightSettingParamsByActivityTimeLimitBossTest(FightSettingHandler handler, FightParam fightParam)
        {
            ActivityInfo extraInfo = fightParam.extraInfo as ActivityInfo;
            PetNewInfo activityPet;
            List<HeroInfo> heros = HotfixActivityManager.activityTimeLimitBossHandler.GetHeroList(extraInfo.id, out activityPet);
            foreach (var hero in heros)
            {
                if (HotHeroInfo.IsActivityFix(hero))
                {
                    handler.InsertUnit(FightSceneType.ACTIVITY_TIMELIMIT_BOSS_TEST, HotHeroInfo.GetActivityFixPos(hero), hero, false, false);
                }
            }
        }
        
        //布阵信息
        [wxb.ReplaceFunction]
        static void LoadFromFightSettingParams(FightSettingHandler source, FightSettingInfo data, FightParam fightParam = null, int sceneType = 0)
        {
            if (data != null)
            {
                List<HeroInfo> _heroList = source.heroList;
                for (int i = 0; i < data.list.Count; i++)
                {
                    uint uid = data.list[i].uid;
                    if (uid != 0)
                    {
                        HeroInfo info = HeroManager.GetInfoByUid(uid);
                        if (info != null && HotHeroInfo.GetHeroFetters(info) == 0)
                        {
                            // A null fightParam skips both checks, and a null callback counts as
                            // passing; OnHeroCanFight is called with false as its second argument.
                            if (fightParam == null || ((fightParam.OnFilterHeroList == null || fightParam.OnFilterHeroList(info)) && (fightParam.OnHeroCanFight == null || fightParam.OnHeroCanFight(info, false))))
                            {
                                // A hero already in source.heroList is not inserted again.
                                if (_heroList.IndexOf(info) == -1)
                                {
                                    // A sceneType of 0 means none was given; it is then taken from
                                    // data.fightWayType at the first insert and kept for the rest
                                    // of the loop.
                                    if (sceneType == 0)
                                    {
                                        sceneType = data.fightWayType;
                                    }
                                    source.InsertUnit(sceneType, data.list[i].cellIndex, info,false,false);
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Builds a new formation without changing the stored one. It copies the stored pets, adds
        /// a cached pet only if none was copied, then adds one position per non-null entry of the
        /// handler's private _heroList. Each position carries the entry's uid, cell and unit id,
        /// and the formation is stamped with the scene type.
        /// </summary>
        static FightSettingInfo HotfixFairParseToFightSettingParams(FightSettingHandler handler, int sceneType)
        {
            FightSettingInfo param = new FightSettingInfo();
            FightSettingInfo pet = FairArenaManager.GetFormation(sceneType);
            if (pet != null)
                param.petList.AddRange(pet.petList);

            HotfixFairAddLoadPet(handler, sceneType, param);

            // The field is read by reflection and must hold a List<HeroInfo>, since Count is read
            // without a null check.
            List<HeroInfo> _heroList = global::ClassPrivateTool.GetPrivateField(handler, "_heroList") as List<HeroInfo>;
            for (int i = 0; i < _heroList.Count; i++)
            {
                HeroInfo info = _heroList[i];
                if (info != null)
                {
                    FightPositionInfo fightInfo = new FightPositionInfo();
                    fightInfo.uid = info.uid;
                    fightInfo.cellIndex = info.cellIndex;
                    fightInfo.unitId = info.unitId;
                    param.list.Add(fightInfo);
                }
            }

            param.fightWayType = sceneType;
            return param;
        }

        /// <summary>
        /// The pet cached for this scene type is used only if FairArenaManager knows its uid, its
        /// level is above 0 and param has no pet yet. It is then placed at cell 21 with its petId
        /// as unit id.
        /// </summary>
        static void HotfixFairAddLoadPet(FightSettingHandler handler, int sceneType, FightSettingInfo param)
        {
            uint unitUid = 0;
            if (FightManager.petFightSettingHandler.petCacheDict.TryGetValue(sceneType, out unitUid))
            {
                PetNewInfo info = FairArenaManager.GetPetInfoByUid(unitUid);
                if (info != null && info.level > 0 && param.petList.Count <= 0)
                {
                    //添加宠物
                    FightPositionInfo fightPositionInfo = new FightPositionInfo();
                    fightPositionInfo.uid = info.uid;
                    fightPositionInfo.cellIndex = 21;
                    fightPositionInfo.unitId = info.petId;

                    param.petList.Add(fightPositionInfo);
                }
            }
        }
    }
}

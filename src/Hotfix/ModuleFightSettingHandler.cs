/*
 * Base for per-mode formation handlers. The abstract NeedHandle methods claim a scene type or
 * fight parameters, and the matching virtual does the work. By default the save methods return
 * false and the load methods do nothing, so a subclass that claims a type must override the
 * matching method.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.FairArena;
using Dalnoro.App.Fight;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.Property;
using Dalnoro.App.SnowZone;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    public abstract class ModuleFightSettingHandler
    {
        public abstract bool NeedHandleSaveToServer(int sceneType);

        public abstract bool NeedHandleLoadFromServer(FightParam fightParam);

        public abstract bool NeedHandleLoadPetFromServer(FightParam fightParam);

        public abstract bool NeedHandleSaveToPetServer(int sceneType);

        /// <summary>
        /// The value is returned unchanged from HotFightSettingHandler.SaveToServer.
        /// </summary>
        public virtual bool SaveToServer(FightSettingHandler handler, int sceneType)
        {
            return false;
        }

        public virtual void LoadFromServer(FightSettingHandler handler, FightParam fightParam)
        {

        }

        public virtual void LoadPetFromServer(PetFightSettingHandler handler, FightParam fightParam)
        {

        }

        public virtual bool SavePetToServer(PetFightSettingHandler petFightSettingHandler, int sceneType)
        {
            return false;
        }
    }
}

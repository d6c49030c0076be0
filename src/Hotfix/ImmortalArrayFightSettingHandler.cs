/*
 * Registers a fight-setting handler in HotFightSettingHandler.moduleFightSettingHandlers on Init
 * and removes it on Release. It takes over saves for scene types 110 and 114 and declines every
 * load. To save, it builds the settings through the handler's private ParseToFightSettingParams
 * and sends them with ImmortalArrayManager.ReqSaveFormation.
 */
using Dalnoro.App.Fight;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    public class ImmortalArrayFightSettingHandler : ModuleFightSettingHandler
    {
        public static void Init()
        {
            // Release removes whichever instance this static field points to at that moment.
            instance = new ImmortalArrayFightSettingHandler();
            HotFightSettingHandler.moduleFightSettingHandlers.Add(instance);
        }
        
        public static void Release()
        {
            HotFightSettingHandler.moduleFightSettingHandlers.Remove(instance);
        }

        static ImmortalArrayFightSettingHandler instance;

        public override bool NeedHandleLoadFromServer(FightParam fightParam)
        {
            return false;
        }

        public override bool NeedHandleLoadPetFromServer(FightParam fightParam)
        {
            return false;
        }

        public override bool NeedHandleSaveToPetServer(int sceneType)
        {
            // Only scene types 110 and 114 are saved through this handler; the same test applies
            // to non-pet saves.
            return sceneType == 114 || sceneType == 110;
        }

        public override bool NeedHandleSaveToServer(int sceneType)
        {
            return sceneType == 114 || sceneType == 110;
        }

        public override bool SavePetToServer(PetFightSettingHandler handler, int sceneType)
        {
            // The private parser is called by name, so renaming it in the handler would make this
            // call fail.
            FightSettingInfo info = handler.CallPrivateMethod("ParseToFightSettingParams", sceneType) as FightSettingInfo;
            App.ImmortalArrayManager.ReqSaveFormation(new int[]{sceneType}, info);
            return false;
        }

        public override bool SaveToServer(FightSettingHandler handler, int sceneType)
        {
            FightSettingInfo info = handler.CallPrivateMethod("ParseToFightSettingParams", sceneType) as FightSettingInfo;
            App.ImmortalArrayManager.ReqSaveFormation(new int[]{sceneType}, info);
            return false;
        }
    }
}

/*
 * After the replaced Init builds the world map, selects the tab whose index equals the difficulty
 * of the level currently being fought.
 */
using wxb;
using Dalnoro.Module;
using Dalnoro.App.Duplicate;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(WorldMapPanel))]
    class HotWorldMapPanel
    {
        private static wxb.Hotfix __Hotfix_Init;

        [ReplaceFunction]
        static void Init(WorldMapPanel source, object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(source, obj, isResume);
            // _mapTabList is private on WorldMapPanel, so it is read by name.
            WorldMapTabList mapTabList = source.GetPrivateField("_mapTabList", null) as WorldMapTabList;
            LevelDefinition levelDef = DuplicateManager.adventureHandler.GetCurrentFightingDefinition();
            mapTabList.SelectIndex(levelDef.difficulty, true);
        }
    }
}

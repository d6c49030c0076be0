/*
 * Picks the dialog id for the start or end of a battle wave from two parallel arrays of types and
 * ids.
 */
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Dalnoro.Defined.LevelDefinition))]
    public class HotLevelDefinition
    {
        private static uint GetDialogId(uint[] dialogTypes, uint[] dialogIds, int wave, bool isStart)
        {
            if (dialogTypes == null || dialogIds == null || dialogIds.Length != dialogTypes.Length)
            {
                return 0u;
            }
            // Types go two per wave, odd for the start and even for the end: wave 3 start gives (3
            // - 1) * 2 + 1 = 5 and its end 6. Null arrays, unequal lengths or no match return 0,
            // and the first match wins.
            int needType = (wave - 1) * 2 + (isStart ? 1 : 2);
            for (int i = 0; i < dialogTypes.Length; i++)
            {
                if (dialogTypes[i] == needType)
                {
                    return dialogIds[i];
                }
            }
            return 0u;
        }
    }
}

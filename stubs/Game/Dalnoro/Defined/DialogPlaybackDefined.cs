// Stand-in for the client's DialogPlaybackDefined: the replayable story dialogs by chapter.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DialogPlaybackDefined
    {
        public const string Table = "dialogPlayback";

        private static DialogPlaybackDefined _instance;

        public static DialogPlaybackDefined GetInstance()
        {
            return _instance ?? (_instance = new DialogPlaybackDefined());
        }

        // The dialogs by chapter, as loaded (src reads it by reflection).
        private Dictionary<uint, List<DialogPlaybackDefinition>> _dialogMap = new Dictionary<uint, List<DialogPlaybackDefinition>>();

        // The client's loading of this table: each dialog among those of its chapter.
        public void Load()
        {
            DefinitionColumns.ReadGroups(Table, _dialogMap, def => def.chapter);
        }

        public List<DialogPlaybackDefinition> GetDefinitionList(uint chapterId)
        {
            return _dialogMap.TryGetValue(chapterId, out var list) ? list : new List<DialogPlaybackDefinition>();
        }

        public List<uint> GetChapters()
        {
            return new List<uint>(_dialogMap.Keys);
        }
    }
}

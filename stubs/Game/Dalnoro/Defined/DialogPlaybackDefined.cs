// Stand-in for the client's DialogPlaybackDefined: the replayable story dialogs by chapter.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class DialogPlaybackDefined
    {
        private static DialogPlaybackDefined _instance;

        public static DialogPlaybackDefined GetInstance()
        {
            return _instance ?? (_instance = new DialogPlaybackDefined());
        }

        // The dialogs by chapter, as loaded (src reads it by reflection).
        private Dictionary<uint, List<DialogPlaybackDefinition>> _dialogMap = new Dictionary<uint, List<DialogPlaybackDefinition>>();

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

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

        public List<DialogPlaybackDefinition> list = new List<DialogPlaybackDefinition>();

        public List<DialogPlaybackDefinition> GetDefinitionList(uint chapterId)
        {
            return list.FindAll(p => p.chapter == chapterId);
        }

        public List<uint> GetChapters()
        {
            List<uint> result = new List<uint>();
            foreach (DialogPlaybackDefinition def in list)
            {
                if (!result.Contains(def.chapter))
                {
                    result.Add(def.chapter);
                }
            }
            return result;
        }
    }
}

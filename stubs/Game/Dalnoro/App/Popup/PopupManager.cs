// Stand-in for the client's popup queue: keeps the module requests in priority order; nothing is shown.
// Left empty: AutoShowNotify (drawing; src's patches call the original and read nothing it sets).
using System.Collections.Generic;
using Dalnoro.App.Queue;

namespace Dalnoro.App.Popup
{
    public static class PopupManager
    {
        public class TextNotify
        {
            public int shownCount;

            public void ShowTextNotify()
            {
                shownCount++;
            }
        }

        public static bool isPopup;
        public static TextNotify textNotify = new TextNotify();

        // Highest priority first; equal priorities keep their order.
        public static readonly List<KeyValuePair<int, OpenModuleQueueMessage>> modelList = new List<KeyValuePair<int, OpenModuleQueueMessage>>();

        public static void AddModelList(OpenModuleQueueMessage message, int priority = 0)
        {
            int index = modelList.FindIndex(p => p.Key < priority);
            modelList.Insert(index < 0 ? modelList.Count : index, new KeyValuePair<int, OpenModuleQueueMessage>(priority, message));
        }

        public static void AutoShowNotify()
        {
        }
    }
}

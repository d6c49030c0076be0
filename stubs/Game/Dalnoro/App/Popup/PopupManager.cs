// Stand-in for the client's popup queue: keeps the module requests in priority order and shows them one at a time
// (AutoShowNotify shows the first, with its data, when none is shown); the shown one's close shows the next.
using System.Collections.Generic;
using Dalnoro.App.Queue;
using Dalnoro.App.UI;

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
        private static string s_Shown;

        // Highest priority first; equal priorities keep their order.
        public static readonly List<KeyValuePair<int, OpenModuleQueueMessage>> modelList = new List<KeyValuePair<int, OpenModuleQueueMessage>>();

        public static void AddModelList(OpenModuleQueueMessage message, int priority = 0)
        {
            int index = modelList.FindIndex(p => p.Key < priority);
            modelList.Insert(index < 0 ? modelList.Count : index, new KeyValuePair<int, OpenModuleQueueMessage>(priority, message));
        }

        public static void AutoShowNotify()
        {
            if (isPopup || modelList.Count == 0)
            {
                return;
            }
            OpenModuleQueueMessage message = modelList[0].Value;
            modelList.RemoveAt(0);
            isPopup = true;
            s_Shown = message.name;
            UIManager.ShowModule(message.name, message.data);
        }

        // A module closed (UIManager.HideModule): the shown popup's close shows the next.
        internal static void OnModuleHide(string moduleName)
        {
            if (isPopup && moduleName == s_Shown)
            {
                isPopup = false;
                AutoShowNotify();
            }
        }
    }
}

// Stand-in for the client's message queues: keeps the messages added to each line; a line shows its first message's module
// (with its data) when it shows none, and the next when that one closes (the shown message stays first until then).
using System.Collections.Generic;
using Dalnoro.App.Queue;
using Dalnoro.App.UI;

public static class QueueManager
{
    public static readonly Dictionary<QueueNotifyLine, List<OpenModuleQueueMessage>> lines = new Dictionary<QueueNotifyLine, List<OpenModuleQueueMessage>>();

    public static void AddMessage(QueueNotifyLine line, OpenModuleQueueMessage message)
    {
        List<OpenModuleQueueMessage> list;
        if (!lines.TryGetValue(line, out list))
        {
            list = new List<OpenModuleQueueMessage>();
            lines[line] = list;
        }
        list.Add(message);
        if (list.Count == 1)
        {
            UIManager.ShowModule(message.name, message.data);
        }
    }

    // A module closed (UIManager.HideModule): a line whose shown message it was shows its next.
    internal static void OnModuleHide(string moduleName)
    {
        foreach (List<OpenModuleQueueMessage> list in lines.Values)
        {
            if (list.Count > 0 && list[0].name == moduleName)
            {
                list.RemoveAt(0);
                if (list.Count > 0)
                {
                    UIManager.ShowModule(list[0].name, list[0].data);
                }
            }
        }
    }
}

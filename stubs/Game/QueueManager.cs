// Stand-in for the client's message queues: keeps the messages added to each line.
using System.Collections.Generic;
using Dalnoro.App.Queue;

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
    }
}

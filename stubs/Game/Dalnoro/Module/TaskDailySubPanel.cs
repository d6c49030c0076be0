// Stand-in for the client's TaskDailySubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.Module
{
    public class TaskDailySubPanel : TaskSubPanel
    {
    }
}

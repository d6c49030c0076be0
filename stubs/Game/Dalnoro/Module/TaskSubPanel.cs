// Stand-in for the client's TaskSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (a virtual member the task lists override; drawing the list of its type).
using Dalnoro.Enums;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TaskSubPanel : MonoBehaviour
    {
        public GameObject TaskItem;

        public AchieveShowType type;

        public virtual void Init()
        {
        }
    }
}

// Stand-in for the client's LoopBaseItem<U>: a cell of a looping scroll view that shows one data entry.
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class LoopBaseItem<U> : MonoBehaviour
    {
        public U Info;
        public int dataIndex = -1;

        public virtual void UpdateItem(U info, int index)
        {
            Info = info;
            dataIndex = index;
        }
    }
}

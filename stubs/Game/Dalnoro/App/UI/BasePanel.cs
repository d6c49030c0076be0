// Stand-in for the client's BasePanel: the component at the root of every module the UIManager opens.
// Left empty: BaseAwake (the panel's tween and sorting set-up: drawing); Init (a virtual member each panel overrides:
// base default).
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class BasePanel : MonoBehaviour
    {
        public int depth;
        private bool _isOpenTweenScale = true;

        public void BaseAwake()
        {
        }

        public int sortingOrder { get; private set; }

        public void SetSortingOrder(int order)
        {
            sortingOrder = order;
        }

        public virtual void Init(object obj = null, bool isResume = false)
        {
        }

        public virtual void OnClose(GameObject go = null)
        {
            UIManager.HideModule(gameObject.name);
        }
    }
}

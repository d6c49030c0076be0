// Stand-in for the client's ShopNewActivityPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (the client's own listeners; src's patches read only prefab parts after them).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ShopNewActivityPanel : BasePanel
    {
        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public GameObject ShopNewLine;
        public GameObject ShopNewActivityItem;
    }
}

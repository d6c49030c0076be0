// Stand-in for the client's RightToolTextureList: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: DragFinished, OnDragStarted (scrolling the picture list on screen); OnEnable, OnDisable (no src job
// reaches them).
using UnityEngine;

namespace Dalnoro.Module
{
    public class RightToolTextureList : MonoBehaviour
    {
        private UIScrollView _imgSv;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void DragFinished()
        {
        }

        public void OnDragStarted()
        {
        }

        private void OnDisable()
        {
        }

        private void OnEnable()
        {
        }
    }
}

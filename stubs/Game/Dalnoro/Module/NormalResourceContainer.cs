// Stand-in for the client's NormalResourceContainer: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.Module
{
    public class NormalResourceContainer : MonoBehaviour
    {
        private GameObject _addDiamonBtn;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnClickAddDiamon(GameObject go)
        {
        }

        public void ReplaceOldFunction()
        {
        }
    }
}

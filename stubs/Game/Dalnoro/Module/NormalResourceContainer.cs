// Stand-in for the client's NormalResourceContainer: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// The add-diamond button opens the pay screen (OnClickAddDiamon).
// Left empty: OnClickAddDiamon (src's patch replaces it whole).
using UnityEngine;

namespace Dalnoro.Module
{
    public class NormalResourceContainer : MonoBehaviour
    {
        private GameObject _addDiamonBtn;

        public void Awake()
        {
            ReplaceOldFunction();
        }

        public void OnClickAddDiamon(GameObject go)
        {
        }

        // The original Awake, which src's Awake patch calls before reading _addDiamonBtn.
        public void ReplaceOldFunction()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_addDiamonBtn).onClick += OnClickAddDiamon;
        }
    }
}

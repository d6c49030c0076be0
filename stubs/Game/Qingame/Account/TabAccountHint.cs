// Stand-in for the client's TabAccountHint: the account tab's hint with its save and confirm buttons; its parts are filled on Awake.
using UnityEngine;

namespace Qingame.Account
{
    public class TabAccountHint : MonoBehaviour
    {
        private GameObject _saveBtn;
        private GameObject _confirmBtn;
        private UILabel _label;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // Shows the hint text it is given.
        public void Init(object data = null)
        {
            if (_label != null && data is string text)
            {
                _label.text = text;
            }
        }
    }
}

// Stand-in for the client's ButtonGroup: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ButtonGroup : MonoBehaviour
    {
        public CommonIcon commonIcon;
        public UILabel numLabel;
    }
}

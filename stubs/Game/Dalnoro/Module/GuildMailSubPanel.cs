// Stand-in for the client's GuildMailSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: RefreshUI (drawing).
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildMailSubPanel : MonoBehaviour
    {
        private UIInput _titleInput;
        private UIInput _contentInput;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void RefreshUI()
        {
        }
    }
}

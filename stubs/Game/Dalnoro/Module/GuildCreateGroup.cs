// Stand-in for the client's GuildCreateGroup: a UI part; its parts are filled on Awake; drawing does nothing.
// Left empty: Init (drawing of the form); OnEnable, OnDisable (Unity messages).
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildCreateGroup : MonoBehaviour
    {
        private UIInput _desInput;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init()
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }
    }
}

// Stand-in for the client's GuildHurtSelfGroup: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildHurtSelfGroup : MonoBehaviour
    {
        public void RefreshUI()
        {
        }

        public void Init()
        {
            RefreshUI();
        }
    }
}

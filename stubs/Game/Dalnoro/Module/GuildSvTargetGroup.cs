// Stand-in for the client's GuildSvTargetGroup: a UI part; its parts are filled on Awake; drawing does nothing.
// Left empty: CreateItemList (drawing of the rank rows); Init (src's patch replaces it whole); OnEnable, OnDisable (Unity messages).
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildSvTargetGroup : MonoBehaviour
    {
        private GuildHurtSelfGroup _guildHurt;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        private void CreateItemList()
        {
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

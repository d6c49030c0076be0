// Stand-in for the client's HeroEquipIconItem: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Hide (drawing: the slot's icon and flags).
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEquipIconItem : MonoBehaviour
    {
        private GameObject _betterFlag;
        private GameObject _haveFlag;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Hide(bool flag)
        {
        }

        // Keeps the hero, the equipment and the slot it shows.
        public void Init(HeroInfo hInfo, EquipInfo equipinfo, byte part)
        {
            heroInfo = hInfo;
            Info = equipinfo;
            this.part = part;
        }

        public EquipInfo Info;
        public byte part;
        public HeroInfo heroInfo;
    }
}

// Stand-in for the client's HeroEquipIconItem: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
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

        public void Init(HeroInfo hInfo, EquipInfo equipinfo, byte part)
        {
        }

        public EquipInfo Info;
        public byte part;
        public HeroInfo heroInfo;
    }
}

// Stand-in for the client's HeroEnergizeGroup: the hero screen's energize tab (HeroMainPanel's _energizeGroup); its parts
// are filled on Awake: its rank-up node (_upgradeNode, a HeroEnergizeUpgradeNode: the stand-in's own name, src names none).
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEnergizeGroup : MonoBehaviour
    {
        private HeroEnergizeUpgradeNode _upgradeNode;

        private void Awake()
        {
            ViewParts.Fill(this);
        }
    }
}

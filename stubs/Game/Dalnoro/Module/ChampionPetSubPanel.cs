// Stand-in for the client's ChampionPetSubPanel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing of the pets' models).
using UnityEngine;

namespace Dalnoro.Module
{
    public class ChampionPetSubPanel : MonoBehaviour
    {
        public PetSubPanel petSubPanel;

        public void Init()
        {
        }
    }
}

// Stand-in for the client's EquipAttrLabel: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro
{
    public class EquipAttrLabel : MonoBehaviour
    {
        public UILabel label;
        public UILabel valueLabel;
    }
}

// Stand-in for the client's FightNameplateBuff: holds the fields the hot-fix reads.
// Left empty: Init (a patch of src replaces it).
using UnityEngine;

namespace Dalnoro.Defined
{
    public class FightNameplateBuff : MonoBehaviour
    {
        public void Init(BuffDefinition def, int num)
        { }
        private BuffDefinition _buffDef;
    }
}

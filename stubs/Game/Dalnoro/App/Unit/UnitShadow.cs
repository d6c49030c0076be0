// Stand-in for the client's UnitShadow: holds the fields the hot-fix reads.
// Left empty: ShowShadow (drawing).
using UnityEngine;

namespace Dalnoro.App.Unit
{
    public class UnitShadow : MonoBehaviour
    {
        public void ShowShadow(bool value)
        { }
    }
}

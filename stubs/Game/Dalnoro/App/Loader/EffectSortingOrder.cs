// Stand-in for the client's EffectSortingOrder: sets the sorting order of an effect's renderers.
using UnityEngine;

namespace Dalnoro.App.Loader
{
    public class EffectSortingOrder : MonoBehaviour
    {
    

        public int addOrder;
}
}

// Stand-in for the client's FightOrderInfo: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.App.Fight
{
    public class FightOrderInfo
    {
        public Renderer renderer;
    }
}

// Stand-in for the client's FightBaseMobile: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.App.Fight
{
    public class FightBaseMobile : MonoBehaviour
    {
    }
}

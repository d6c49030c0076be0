// Stand-in for the client's TabBarAnimation: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class TabBarAnimation : MonoBehaviour
    {
    }
}

// Stand-in for the client's ActivityTypeButton: a main-screen button that names the activity (type, sub-type, data) it opens.
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class ActivityTypeButton : MonoBehaviour
    {
        public string type;
        public string subType;
        public string data;
    }
}

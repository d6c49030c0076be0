// Stand-in for the client's ActivityDoctorLabRewardIcon: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.App.Activity
{
    public class ActivityDoctorLabRewardIcon : MonoBehaviour
    {
        public void OnDisable()
        {
        }

        public void SetGotState(bool isGot)
        {
        }

        public void SetOpenState(bool isOpen)
        {
        }

        public bool isPreview;
    }
}

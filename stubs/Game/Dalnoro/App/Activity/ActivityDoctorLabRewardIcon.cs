// Stand-in for the client's ActivityDoctorLabRewardIcon: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: SetGotState (src's patch replaces it whole); OnDisable (drawing: the icon goes back to its pool; src reads nothing
// it does).
using System;
using Dalnoro.App.UI;
using Dalnoro.Defined;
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
            _isOpen = isOpen;
        }

        public bool isPreview;

        private CommonIcon _icon;
        private GameObject _gotSign;
        private GameObject _lockSign;
        private bool _isOpen;
        private bool _isSupper;
        private AwardInfoDefinition _award;
        private Action<bool> _onReceive;

        public void Init(AwardInfoDefinition award, bool isSuper, Action<bool> onReceive)
        {
            _award = award;
            _isSupper = isSuper;
            _onReceive = onReceive;
        }
    }
}

/*
 * Represents one selectable node in an activity unlock view. Awake adds a ToggleButton and finds
 * the lock and unlock sprite children. After that, isSelect forwards to the button's selected
 * state and isLock shows one of the two sprites. Init stores a group number.
 */
using Dalnoro.App.Activity;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityUnlockNodeItem : IGameHotFixItemInterface
    {
        private ToggleButton _button;
        public ActivityInfo _chooseInfo;
        public uint Group => _group;
        uint _group;
        GameObject _lockGO;
        GameObject _unlockGO;
        public bool isSelect
        {
            get{return _button.selected; }
            set { _button.selected = value; }
        }

        public bool isLock
        {
            get { return _lockGO.activeSelf; }
            // Setting true hides the unlock sprite and shows the lock sprite. The getter reads
            // only the lock sprite, so it reflects whoever last set that child.
            set { _unlockGO.SetActive(!value);_lockGO.SetActive(value); }
        }

        public override void Awake()
        {
            _button = transform.AddComponent<ToggleButton>();
            _lockGO = transform.Find("LockSprite").gameObject;
            _unlockGO = transform.Find("UnLockSprite").gameObject;
        }

        /// <summary>
        /// Only stores the value that Group returns; nothing in this class reads it otherwise.
        /// </summary>
        public void Init( uint group)
        {
            _group = group;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}

/*
 * Icon tab for one activity in the card list: Init stores the activity and loads its icon, and
 * SetSelect shows a selected tab at full size and colour and an unselected one grayed at 0.9
 * scale.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCardDayMainTab : IGameHotFixItemInterface
    {
        private IconLoad _icon;
        public ActivityInfo activityInfo;

        public override void Awake()
        {
        }

        public void Init(ActivityInfo info)
        {
            activityInfo = info;
            // The IconLoad is added on the first Init and reused afterwards; SetSelect does
            // nothing before this has run.
            if (_icon == null)
            {
                _icon = transform.Find("Icon").AddComponent<IconLoad>();
            }

            _icon.Init("Icon/Activity", activityInfo.definition.iconId);
            SetSelect(false);
        }

        public void SetSelect(bool flag)
        {
            if (_icon != null)
            {
                _icon.SetGray(!flag);
                if (flag)
                {
                    _icon.transform.localScale = Vector3.one;
                }
                else
                {
                    _icon.transform.localScale = Vector3.one * 0.9f;
                }
            }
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

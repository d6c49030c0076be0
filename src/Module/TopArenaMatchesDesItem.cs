/*
 * Loop-list row that shows a stage name and its duration, as built by TopArenaMatchesDesPanel.
 */
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    class TopArenaMatchesDesItem : IGameHotFixLoopItemInterface
    {
        UILabel nameLabel;
        UILabel timeLabel;

        public override void Awake()
        {
            nameLabel = gameObject.transform.Find("NameLabel").GetComponent<UILabel>();
            timeLabel = gameObject.transform.Find("TimeLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            // Expects hotfixExtendedDict["Info"] to be a string array with the name at index 0 and
            // the time at index 1. Any other argument type leaves the labels unchanged.
            if (obj is HotfixCurrencyLoopBaseInfo)
            {
                Dictionary<string, object> temDict = (obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict;
                string[] str = temDict["Info"] as string[];
                nameLabel.text = str[0];
                timeLabel.text = str[1];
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

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
        }

        public override void Start()
        {
        }
    }
}

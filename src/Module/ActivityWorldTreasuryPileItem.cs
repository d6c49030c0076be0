/*
 * Displays one node of the treasury track: its step threshold and the count of its first reward.
 * The prizeInfo property exposes the info from the last Init, which the parent track checks before
 * positioning the node.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Quest;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    public class ActivityWorldTreasuryPileItem : Hotfix.IGameHotFixItemInterface
    {
        UILabel _stepLabel;
        UILabel _numLabel;
        ActivityInfo _activityInfo;
        PilePrizeInfo _prizeInfo;
        /// <summary>
        /// Null until Init has been called.
        /// </summary>
        public PilePrizeInfo prizeInfo
        {
            get { return _prizeInfo; }
        }

        public override void Awake()
        {
            _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }

        public void Init(ActivityInfo activityInfo, PilePrizeInfo prizeInfo)
        {
            _activityInfo = activityInfo;
            _prizeInfo = prizeInfo;
            // stepMax is the cumulative step value this node unlocks at.
            _stepLabel.text = prizeInfo.Definition.stepMax.ToString();
            // With an empty reward list, the count label keeps its previous text.
            if (prizeInfo.Definition.getList.list.Count > 0)
            {
                _numLabel.text = prizeInfo.Definition.getList.list[0].count.ToString();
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

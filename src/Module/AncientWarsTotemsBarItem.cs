/*
 * Displays one threshold marker on the totem progress bar: Awake caches the step and level labels,
 * and Init, which needs Awake to have run, writes the raw step value and the level prefixed with
 * Lv.
 */
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class AncientWarsTotemsBarItem : IGameHotFixItemInterface
    {
        private UILabel _stepLabel;

        private UILabel _levelLabel;

        public override void Awake()
        {
            _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
        }

        public void Init(long step, byte lv)
        {
            _stepLabel.text = step.ToString();
            _levelLabel.text = "Lv" + lv.ToString();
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

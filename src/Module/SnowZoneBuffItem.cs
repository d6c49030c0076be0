/*
 * Shows one active buff as a skill icon with a click tip, and labels it with the number of turns
 * left. The turn count is computed differently for the snow mode and the sand mode.
 */
using UnityEngine;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class SnowZoneBuffItem : IGameHotFixItemInterface
    {
        private IconLoad _iconLoad;
        private UILabel _leftLabel;
        
        private SnowZoneBuffInfo _buffInfo;
        private SkillDefinition _skillDef;

        public override void Awake()
        {
            _iconLoad = transform.Find("Icon").AddComponent<IconLoad>();
            _leftLabel = transform.Find("LeftLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// A null buff clears the icon and hides the turn label. Otherwise the buff id is looked up
        /// as a skill to get its icon and tip.
        /// </summary>
        public void Init(SnowZoneBuffInfo buffInfo, byte uiType)
        {
            _buffInfo = buffInfo;
            // Unregistering first keeps a reused item from carrying the tip of the buff it showed
            // before.
            TipsManager.UnRegister(gameObject);
            if (_buffInfo != null)
            {
                _skillDef = SkillDefined.GetInstance().GetSkillDefinition(_buffInfo.id, 0);
                if (_skillDef != null)
                {
                    _iconLoad.Init("Icon/Skill", _skillDef.iconId);
                    TipsManager.RegisterClick("SkillTipsSkin", gameObject, 7, _skillDef);
                }
                long turn = 0;
                if (uiType == SnowZonePanel.ModeType_Snow)
                {
                    // Snow mode: the turns left are buffContinued minus the levels passed since
                    // the buff's level. For example, 3 - (10 + 2 - 11) = 2.
                    turn = SnowZoneManager.buffContinued - (SnowZoneManager.levelId + SnowZoneManager.levelIds.Count - buffInfo.levelId);
                }
                else
                {
                    var faultDef = SnowZoneDefined.GetInstance().GetBuffDef(buffInfo.id);
                    if (faultDef != null)
                    {
                        // Sand mode: the turns left are buffContinued plus the buff's lastTurn
                        // minus the levels passed. For example, 1 + 3 - (8 - 6) = 2. If no buff
                        // definition is found, turn stays 0.
                        turn = SandGreenManager.buffContinued + faultDef.lastTurn - (SandGreenManager.levelId - buffInfo.levelId);
                    }
                }
                // An expired buff shows 0 rather than a negative count.
                if (turn < 0)
                {
                    turn = 0;
                }
                _leftLabel.gameObject.SetActive(true);
                _leftLabel.text = turn.ToString();
            }
            else
            {
                _iconLoad.Clear();
                _leftLabel.gameObject.SetActive(false);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            TipsManager.UnRegister(gameObject);
        }

        public override void OnEnable()
        {
        }
        public override void Start()
        {
        }
    }
}

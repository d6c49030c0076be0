/*
 * Draws one battle-log row: who cleared which level section, and how long ago. Init takes the log
 * entry from the row's extended dictionary under "info"; RefreshUI maps the entry's camp and index
 * to an Ancient Wars definition, uses that definition's param1 and param2 to find the level, and
 * formats the description from the player name and section name.
 */
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.App.TimeDate;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class AncientWarsLogItem : IGameHotFixLoopItemInterface
	{
		private UILabel _desLabel;
		private UILabel _timeLabel;

		private HotfixCurrencyLoopBaseInfo _baseInfo;
		AncientWarsLogInfo _info;
		public override void Awake ()
		{
            Transform trans = gameObject.transform;
			_desLabel = trans.Find("DesLabel").GetComponent<UILabel>();
			_timeLabel = trans.Find("TimeLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
			_baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // Cleared first so a reused row never keeps a previous entry when "info" is missing.
            _info = null;
            object data;
            if (_baseInfo.hotfixExtendedDict != null && _baseInfo.hotfixExtendedDict.TryGetValue("info", out data))
            {
                _info = data as AncientWarsLogInfo;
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
            // RefreshUI reads _info without a null check, so it relies on Init having found an
            // entry.
            AncientWarsDefinition def = AncientWarsDefined.GetInstance().GetDef(_info.camp, _info.index);
            if(def != null)
            {
                LevelDefinition levelDef = DuplicateDefined.GetInstance().GetLevelDefinition((uint)def.param1, (uint)def.param2);
                // If either lookup returns null the description label is left with whatever text
                // it already had, while the time label is still updated.
                if(levelDef != null)
                {
                    _desLabel.text = string.Format(LangDefined.GetText("{0}攻略了{1}"), _info.name, levelDef.sectionName);
                }
            }
            // The time label shows the entry's time as an offset string built by TimeUtil.
            _timeLabel.text = TimeUtil.GetTimeOffsetString(_info.time, 604800, true, true);
        }

        public override void Start()
        {
        }

    }
}

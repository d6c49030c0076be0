using UnityEngine;
using Dalnoro.App.Guild;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// The guild's elite action target, hosted on the client's GuildTargetGroup (HotGuildTargetGroup
    /// hands it over): today's target level and the free tries used, or "not in the action period"
    /// on a day without one.
    /// </summary>
    public class GuildEliteActionGroup : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _timesLabel;

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();
        }

        public void Init()
        {
            LevelDefinition def = GuildEliteActionDefined.GetInstance().GetDef(TimeManager.GetServerLocalDateTime().DayOfWeek);
            if (def == null)
            {
                _nameLabel.text = LangDefined.GetText("未在行动期");
                _timesLabel.gameObject.SetActive(false);
                return;
            }
            _nameLabel.text = def.name;
            _timesLabel.gameObject.SetActive(true);
            GuildEliteActionHandler handler = GuildManager.guildEliteActionHandler;
            int used = handler.currentInfo != null ? handler.currentInfo.useTimes : 0;
            _timesLabel.text = string.Format("{0}/{1}", used, ProjectDefined.GetInstance().eliteFreeTimes);
        }
    }
}

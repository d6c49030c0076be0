/*
 * One carousel entry for a buy-type red packet definition. It shows the definition's name, the
 * guild's remaining daily purchases for its group, and a selection marker. While enabled, it
 * refreshes the remaining count on every new-packet push.
 */
using UnityEngine;
using Dalnoro.App.Guild;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildRedPacketSendItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _limitLabel;
        private GameObject _select;
        private GuildRedPackeDefinition _def;
        /// <summary>
        /// Position in the carousel. The send group sets -1 on hidden pooled items, and the tween
        /// skips those.
        /// </summary>
        public int index;
        public GuildRedPackeDefinition def { get { return _def; } }
        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _limitLabel = transform.Find("LimitLabel").GetComponent<UILabel>();
            _select = transform.Find("Select").gameObject;
        }
        public void Init(GuildRedPackeDefinition def, int i)
        {
            _def = def;
            index = i;
            _nameLabel.text = _def.name;
            RefreshTimes();
            // Init always clears the selection marker, and the send group sets it afterwards.
            SetSelect(false);
        }
        private void RefreshTimes()
        {
            if (_def != null)
            {
                int temp = 0;
                // A group missing from guildBuyDict counts as zero used. The remainder is clamped
                // at 0, so a limit of 5 with 7 used shows 0.
                HotfixGuildManager.redPackeHandler.guildBuyDict.TryGetValue(_def.group, out temp);
                var v = _def.guildLimit - temp;
                if (v < 0)
                {
                    v = 0;
                }
                _limitLabel.text = string.Format(LangDefined.GetText("公会今日剩余:{0}"), v);
            }
        }
        public void SetSelect(bool v)
        {
            _select.SetActive(v);
        }
        private void OnRedAddPush()
        {
            RefreshTimes();
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            HotfixGuildManager.redPackeHandler.OnRedAddPush -= OnRedAddPush;
        }
        public override void OnEnable()
        {
            HotfixGuildManager.redPackeHandler.OnRedAddPush += OnRedAddPush;
        }
        public override void Start()
        {
        }
    }
}

/*
 * Shows one guild's row in the war standings from a GuildWarNewStatusInfo: score, member count,
 * actions, builds, damage and name, with a toggle marking the player's own guild. Init must be
 * given a non-null info, because RefreshUI reads its fields directly.
 */
using System;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
public class GuildWarNewStatusItem : IGameHotFixItemInterface
{
    private UILabel _pointLabel;
    private UILabel _joinLabel;
    private UILabel _actionNumLabel;
    private UILabel _buildLabel;
    private UILabel _hurtLabel;
    private UILabel _nameLabel;

    private ToggleButton _isMySprite;

    private GuildWarNewStatusInfo _info;

    public override void Awake()
    {
        _pointLabel = transform.Find("PointLabel").GetComponent<UILabel>();
        _joinLabel = transform.Find("JoinLabel").GetComponent<UILabel>();
        _actionNumLabel = transform.Find("ActionNumLabel").GetComponent<UILabel>();
        _buildLabel = transform.Find("BuildLabel").GetComponent<UILabel>();
        _hurtLabel = transform.Find("HurtLabel").GetComponent<UILabel>();
        _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
        _isMySprite = transform.Find("IsMySprite").AddComponent<ToggleButton>();
    }

    public void Init(GuildWarNewStatusInfo info)
    {
        _info = info;
        RefreshUI();
    }

    void RefreshUI()
    {
        _pointLabel.text = _info.score.ToString();
        _joinLabel.text = _info.num.ToString();
        _actionNumLabel.text = _info.actionNum.ToString();
        _buildLabel.text = _info.buildNum.ToString();
        _hurtLabel.text = ShowGetNum(_info.hurt);
        _nameLabel.text = _info.guildName;
        // The toggle is selected only for the row whose guild id equals the current guild's id.
        _isMySprite.selected = _info.guildId == GuildManager.currentGuildInfo.id;
    }

    /// <summary>
    /// Below one million the count is printed as is. Below one billion it is divided by 10,000 and
    /// rounded up, so 1,234,567 gives 124 in the 万 template. From one billion up it is divided by
    /// 100,000,000 and rounded up, so 1,520,000,000 gives 16 in the 亿 template.
    /// </summary>
    string ShowGetNum(long count)
    {
        if (count < 1000000)
        {
            return count.ToString();
        }
        else if (count < 1000000000)
        {
            float tenThousands = count / 10000.0f;
            tenThousands = (float)Math.Ceiling(tenThousands);
            return string.Format(LangDefined.GetText("{0}万"), tenThousands.ToString());
        }
        else
        {
            float hundredMillions = count / 100000000.0f;
            hundredMillions = (float)Math.Ceiling(hundredMillions);
            return string.Format(LangDefined.GetText("{0}亿"), hundredMillions.ToString());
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

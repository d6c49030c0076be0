/*
 * Shows the guild war board header: a status name, a status marker picked through an item
 * selector, a date span and a turn title. Awake must run before RefreshUI, because RefreshUI
 * writes to the labels and the selector that Awake looks up and adds.
 */
using System;
using Dalnoro.App;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
public class GuildWarNewBoardSubPanel : IGameHotFixItemInterface
{
    private UILabel _dateLabel;
    private UILabel _statusLabel;
    private UILabel _titleLabel;

    private ItemSelector _stateSelector;

    public override void Awake()
    {
        _dateLabel = transform.Find("DateLabel").GetComponent<UILabel>();
        _statusLabel = transform.Find("StatusLabel").GetComponent<UILabel>();
        _titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
        _stateSelector = transform.Find("StatusContainer").AddComponent<ItemSelector>();
        _stateSelector.Init("Item", 1);
    }

    public void RefreshUI()
    {
        _statusLabel.text = GuildWarNewManager.GetCurrentStatusName();
        int status = GuildWarNewManager.GetStatus();
        _stateSelector.SelectItem(1, status);

        DateTime startTime = GuildWarNewManager.GetStartTime();
        // The end date is always 14 days after the start, so a start on the 1st of a month shows
        // an end on the 15th. Both dates are printed as year.month.day and joined by a hyphen.
        DateTime endTime = startTime.AddDays(14);
        _dateLabel.text = startTime.ToString("yyyy.MM.dd") + "-" + endTime.ToString("yyyy.MM.dd");
        _titleLabel.text = string.Format("第{0}期", GuildWarNewManager.GetTurn());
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

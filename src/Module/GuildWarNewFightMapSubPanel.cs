/*
 * Builds three GuildWarNewFightLine items from the children named with index 0 to 2. On each
 * refresh it numbers them 1 to 3 and has each line fill itself.
 */
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{

public class GuildWarNewFightMapSubPanel : IGameHotFixItemInterface
{
    public List<GuildWarNewFightLine> _lines = new List<GuildWarNewFightLine>();

    public override void Awake()
    {
        for (int i = 0; i < 3; i++)
        {
            _lines.Add(transform.Find("GuildWarNewFightLine" + i.ToString()).AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewFightLine).Name).panel as GuildWarNewFightLine);
        }
    }

    public override void OnDestory()
    {
    }

    public override void OnDisable()
    {
        GuildWarNewManager.OnFightStatus -= OnFightStatus;
    }

    public override void OnEnable()
    {
        GuildWarNewManager.OnFightStatus += OnFightStatus;
    }

    private void OnFightStatus()
    {
    }

    public override void Start()
    {
    }

    public void Init()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        for (int i = 0; i < _lines.Count; i++)
        {
            // Lines are numbered from 1, so with three slots per line the fort keys run 10 to 12,
            // 20 to 22 and 30 to 32.
            _lines[i].Init(i + 1);
        }
    }
}
}

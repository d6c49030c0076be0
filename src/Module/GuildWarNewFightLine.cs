/*
 * Fills one map line of three slot pairs, own and opposing, from the manager's fort tables keyed
 * by line*10 + slot index. Init is re-run with the stored line whenever sign-in, sign-out, a line
 * change or an own-fort change is raised. As a result, each such event redraws the whole line
 * rather than a single slot. The detail button and the current-line marker appear only in the
 * fight phase.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
public class GuildWarNewFightLine : IGameHotFixItemInterface
{
    private int _line;

    private List<GuildWarNewFightItem> _myItems = new List<GuildWarNewFightItem>();
    private List<GuildWarNewFightItem> _otherItems = new List<GuildWarNewFightItem>();
    private GameObject _detailButton;
    private GameObject _currentSprite;

    public override void Awake()
    {
        // Each slot child gets a HotfixItem built from the GuildWarNewFightItem name, and the
        // resulting panel is kept. Indices 0 to 2 match the slot numbers that Init adds to
        // line*10.
        for (int i=0;i<3;i++)
        {
            _myItems.Add(transform.Find("GuildWarNewMyFightItem" + i.ToString()).AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewFightItem).Name).panel as GuildWarNewFightItem);
            _otherItems.Add(transform.Find("GuildWarNewOtherFightItem" + i.ToString()).AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewFightItem).Name).panel as GuildWarNewFightItem);
        }
        _detailButton = transform.Find("DetailButton").gameObject;
        _currentSprite = transform.Find("CurrentSprite").gameObject;
    }

    public override void OnDestory()
    {
    }

    public override void OnDisable()
    {
        UIEventListener.Get(_detailButton).onClick -= OnDetailButtonClick;
        GuildWarNewManager.OnFortMyUserChanged -= OnMyFortChanged;
        GuildWarNewManager.OnSignIn -= OnSignIn;
        GuildWarNewManager.OnCancelSignIn -= OnCancelSignIn;
        GuildWarNewManager.OnChangeLine -= OnChangeLine;
    }

    public override void OnEnable()
    {
        UIEventListener.Get(_detailButton).onClick += OnDetailButtonClick;
        GuildWarNewManager.OnFortMyUserChanged += OnMyFortChanged;
        GuildWarNewManager.OnSignIn += OnSignIn;
        GuildWarNewManager.OnCancelSignIn += OnCancelSignIn;
        GuildWarNewManager.OnChangeLine += OnChangeLine;
    }

    /// <summary>
    /// The event arguments are ignored; the stored line is simply redrawn.
    /// </summary>
    private void OnChangeLine(int arg1, int arg2)
    {
        Init(_line);
    }

    private void OnCancelSignIn(int obj)
    {
        Init(_line);
    }

    private void OnSignIn(int obj)
    {
        Init(_line);
    }

    private void OnMyFortChanged(int fort)
    {
        Init(_line);
    }


    private void OnDetailButtonClick(GameObject go)
    {
        UIManager.ShowModule(HotfixUIModuleName.GuildWarNewLineDetailPanel, _line);
    }

    public void Init(int line)
    {
        _line = line;
        int status = GuildWarNewManager.GetStatus();
        for (int i = 0; i < _myItems.Count;i++)
        {
            int pos = line * 10 + i;
            if (GuildWarNewManager.myForts.ContainsKey(pos))
            {
                _myItems[i].gameObject.SetActive(true);
                _myItems[i].Init(GuildWarNewManager.myForts[pos]);
                // The opposing fort is looked up only in the fight phase with a positive match
                // type, using the same key as the own fort. In every other case the opposing slot
                // is cleared.
                if (status == GuildWarNewManager.GuildWarNewStatus.Fight && GuildWarNewManager.currentMatchType > 0)
                {
                    _otherItems[i].Init(GuildWarNewManager.otherForts[pos]);
                }
                else
                {
                    _otherItems[i].Clear();
                }
            }
            else
            {
                // A slot with no fort of its own is hidden, and it is turned back on above if
                // that fort appears later.
                _myItems[i].gameObject.SetActive(false);                
            }
        }
        RefreshButton();
    }

    private void RefreshButton()
    {
        if (GuildWarNewManager.GetStatus() == GuildWarNewManager.GuildWarNewStatus.Fight)
        {
            _detailButton.SetActive(true);
            // The marker flags the line the manager reports as current. OnChangeLine keeps it up
            // to date by re-running Init.
            if (GuildWarNewManager.GetCurrentLine() == _line)
            {
                _currentSprite.SetActive(true);
            }
            else
            {
                _currentSprite.SetActive(false);
            }
        }
        else
        {
            _currentSprite.SetActive(false);
            _detailButton.SetActive(false);
        }
    }
    

    public override void Start()
    {
    }
}
}

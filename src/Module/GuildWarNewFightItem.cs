/*
 * Drives one fort slot on the guild war map from a GuildWarNewFortInfo: its name, defender count,
 * lock, health bar and action marker, and what a click opens. Init stores the fort and redraws
 * through RefreshUI, which picks the flags passed to SetStatus. Clear drops the fort and hides the
 * parts. While enabled, the item listens to manager events and redraws only when an event concerns
 * its own fort, so each handler first returns when no fort is set.
 */
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
public class GuildWarNewFightItem : IGameHotFixItemInterface
{
    private GameObject _winLineSprite;
    private GameObject _loseLineSprite;
    private UIProgressBar _bloodBar;
    private GameObject _actionSprite;
    private GameObject _clickSprite;
    private UILabel _dataLabel;
    private GuildWarNewFortInfo _info;
    private GameObject _lockSprite;
    private UILabel _numLabel;
    private TextureMount _textureMount;
    private UITexture _buildTexture;
    private GameObject _fullLabel;

    public override void Awake()
    {
        _winLineSprite = transform.Find("WinLineSprite").gameObject;
        _loseLineSprite = transform.Find("LoseLineSprite").gameObject;
        _dataLabel = transform.Find("DateLabel").GetComponent<UILabel>();
        _bloodBar = transform.Find("BloodBar").GetComponent<UIProgressBar>();
        _actionSprite = transform.Find("Action").gameObject;
        _clickSprite = transform.Find("ClickSprite").gameObject;
        _lockSprite = transform.Find("Lock").gameObject;
        _buildTexture = transform.Find("BuildTexture").GetComponent<UITexture>();

        // NumLabel and FullLabel are optional children. When a child is absent its field stays
        // null, and SetStatus skips it or null-checks it.
        if (transform.Find("NumLabel") != null)
        {
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
        }
        _textureMount = transform.GetComponent<TextureMount>();
        _fullLabel = transform.Find("FullLabel")?.gameObject;
    }

    public override void OnDestory()
    {
    }

    /// <summary>
    /// Outside the fight phase RefreshUI passes false for both flags, so only the fight branch
    /// depends on isPass and isFight.
    /// </summary>
    void SetStatus(bool isPass, bool isFight, int status)
    {
        _loseLineSprite.SetActive(isPass);
        int currentLine = GuildWarNewManager.GetCurrentLine();
        if (status == GuildWarNewManager.GuildWarNewStatus.Fight)
        {
            if (currentLine == GuildWarNewManager.GetLine(_info.pos))
            {
                _winLineSprite.SetActive(false);
            }
            else
            {
                _winLineSprite.SetActive(false);
            }          
            _fullLabel?.gameObject.SetActive(false);
        }
        else
        {
            _winLineSprite.SetActive(false);
            // Outside the fight, the full marker shows once the defenders reach the per-fort
            // limit, for example 5 users against a limit of 5.
            _fullLabel?.gameObject.SetActive(_info.userlist.Count >= HotProjectDefined.guildWarDefenceNum);           
        }       
        
        if (_numLabel != null)
        {
            if (status == GuildWarNewManager.GuildWarNewStatus.Fight)
            {
                _numLabel.gameObject.SetActive(false);
            }
            else
            {
                _numLabel.gameObject.SetActive(true);
                // At or over the limit the count is drawn in red. With a limit of 5, five
                // defenders give a red "5/5" and three give a plain "3/5".
                if (_info.userlist.Count >= HotProjectDefined.guildWarDefenceNum)
                {
                    _numLabel.text = TextColorUtil.GetRed(_info.userlist.Count.ToString() + "/" + HotProjectDefined.guildWarDefenceNum.ToString());
                }
                else
                {
                    _numLabel.text = _info.userlist.Count.ToString() + "/" + HotProjectDefined.guildWarDefenceNum.ToString();
                }
            }
        }
       

        if (status == GuildWarNewManager.GuildWarNewStatus.Fight)
        {
            // The lock shows only on a fort that is neither passed nor being fought.
            _lockSprite.SetActive(!isPass && !isFight);
            if (!isPass)
            {
                _bloodBar.gameObject.SetActive(true);
                // The cast to float avoids integer division: blood 300 of 1200 gives 0.25, where
                // integer division would give 0.
                _bloodBar.value = (float)_info.blood / _info.bloodMax;
            }
            else
            {
                _bloodBar.gameObject.SetActive(false);
            }
            _actionSprite.SetActive(isFight);
        }
        else
        {
            _lockSprite.SetActive(false);
            _bloodBar.gameObject.SetActive(false);
            _actionSprite.SetActive(false);
        }
    }


    /// <summary>
    /// The data label is turned back on here because Clear hides it.
    /// </summary>
    public void Init(GuildWarNewFortInfo guildWarNewFortInfo)
    {
        _info = guildWarNewFortInfo;
        _dataLabel.gameObject.SetActive(true);
        RefreshUI();
    }

    public void Clear()
    {
        _info = null;
        _dataLabel.gameObject.SetActive(false);
        _winLineSprite.gameObject.SetActive(false);
        _loseLineSprite.gameObject.SetActive(false);
        _bloodBar.gameObject.SetActive(false);
        _dataLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns early after Clear, since everything below reads from _info.
    /// </summary>
    private void RefreshUI()
    {
        if (_info == null)
        {
            return;
        }
        _dataLabel.text = GuildWarNewManager.GetPosName(_info.pos);
        int status = GuildWarNewManager.GetStatus();
        if (status == GuildWarNewManager.GuildWarNewStatus.Fight)
        {
            SetStatus(_info.isPass, _info.isFight, status);
        }
        else
        {
            SetStatus(false, false, status);
        }
    }



    /// <summary>
    /// Removes the same handlers OnEnable adds, so a hidden item stops reacting to clicks and to
    /// the manager's events.
    /// </summary>
    public override void OnDisable()
    {
        UIEventListener.Get(_clickSprite).onClick -= OnClickSpriteClick;
        GuildWarNewManager.OnRequestMember -= OnRequestMember;
        GuildWarNewManager.OnChangeFort -= OnChangeFort;
    }

    public override void OnEnable()
    {
        UIEventListener.Get(_clickSprite).onClick += OnClickSpriteClick;
        GuildWarNewManager.OnRequestMember += OnRequestMember;
        GuildWarNewManager.OnChangeFort += OnChangeFort;
    }

    /// <summary>
    /// Refreshes when this fort is either end of the move, so both the source slot and the target
    /// slot redraw.
    /// </summary>
    private void OnChangeFort(int sourceId, int targetId)
    {
        if (_info == null)
        {
            return;
        }
        if(sourceId==_info.pos || targetId==_info.pos)
        {
            RefreshUI();
        } 
    }

    private void OnRequestMember(bool isMy, int pos)
    {
        if (_info == null)
        {
            return;
        }
        if (isMy == _info.isMy)
        {
            // A pos of 0 refreshes every item on the matching side; any other pos refreshes only
            // the item with that pos.
            if (pos == 0||pos==_info.pos)
            {
                RefreshUI();
            }
        }     
    }

    private void OnClickSpriteClick(GameObject go)
    {
        if (_info == null)
        {
            return;
        }
        int status = GuildWarNewManager.GetStatus();
        // During the fight, any fort, own or enemy, opens the attack panel. Otherwise only own
        // forts react, and only in the AssignRole or AssignPos phases, where the formation view is
        // dispatched.
        if (status == GuildWarNewManager.GuildWarNewStatus.Fight)
        {
            UIManager.ShowModule(HotfixUIModuleName.GuildWarNewAttackEnemyPanel, _info);
        }
        else
        {
            if (_info.isMy)
            {
                if (status == GuildWarNewManager.GuildWarNewStatus.AssignRole||
                    status == GuildWarNewManager.GuildWarNewStatus.AssignPos)
                {
                    GuildWarNewManager.DispatchShowFortFormation(_info);
                }
            }
        }
    }

    public override void Start()
    {
    }
}
}

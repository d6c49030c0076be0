/*
 * Runs the guild war fight panel: both guilds' boss portraits, the action point count, the attack
 * and sign-wait buttons, and the embedded fight map. Init must come first, because it stores the
 * TextureMount that GetTexture draws from before anything is refreshed. RefreshUI splits on
 * whether the fight phase is running with a positive match type. In that case the opposing side
 * and the attack controls show; otherwise they are hidden and only the sign-wait button may
 * appear. Boss choice and action-award changes trigger a full refresh.
 */
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Fight;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
public class GuildWarNewFightSubPanel : IGameHotFixItemInterface
{
    private UILabel _timesLabel;
    private UILabel _pointLabel;
    private GameObject _attackButton;
    private GameObject _signWaitButton;
    private GuildWarNewFightMapSubPanel _mapPanel;
    private GameObject _myBossButton;
    private GameObject _otherBossButton;
    private UIModelView _otherBossIcon;

    private UITexture _myBossTexture;
    private UITexture _otherBossTexture;
    private UILabel _myGuildLabel;
    private UILabel _otherGuildLabel;
    private TextureMount _textureMount;
    private UILabel _powerLabel;

    public override void Awake()
    {
        _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();
        _pointLabel = transform.Find("PointLabel").GetComponent<UILabel>();
        _attackButton = transform.Find("AttackButton").gameObject;
        // The map is created as a hotfix item on MapContainer, and Init later forwards to it so
        // its lines fill in.
        _mapPanel = transform.Find("MapContainer").AddComponent<HotfixItem>().InitWithHotfixName(typeof(GuildWarNewFightMapSubPanel).Name).panel as GuildWarNewFightMapSubPanel;
        _myBossButton = transform.Find("MyBossButton").gameObject;
        _otherBossButton = transform.Find("OtherBossButton").gameObject;
        _otherBossIcon = transform.Find("OtherBossIcon").AddComponent<UIModelView>();
        _otherBossTexture = _otherBossButton.transform.Find("Texture").GetComponent<UITexture>();
        _myBossTexture = _myBossButton.transform.Find("Texture").GetComponent<UITexture>();
        _myGuildLabel = _myBossButton.transform.Find("GuildLabel").GetComponent<UILabel>();
        _otherGuildLabel = _otherBossButton.transform.Find("GuildLabel").GetComponent<UILabel>();
        _signWaitButton = transform.Find("SignInWaitButton").gameObject;
        _powerLabel = transform.Find("PowerLabel").GetComponent<UILabel>();
    }

    public override void OnDestory()
    {
    }

    public override void OnDisable()
    {
        UIEventListener.Get(_attackButton).onClick -= OnAttackButtonClick;
        AwardManager.OnAwardValueChanged -= AwardManager_OnAwardValueChanged;
        UIEventListener.Get(_myBossButton).onClick -= OnMyBossClick;
        UIEventListener.Get(_otherBossButton).onClick -= OnOtherBossClick;
        UIEventListener.Get(_signWaitButton).onClick -= OnClickSignWaitBtn;
        GuildWarNewManager.OnChangeLine -= OnChangedLine;
        GuildWarNewManager.OnChooseBoss -= OnChooseBoss;              
    }

    public override void OnEnable()
    {
        UIEventListener.Get(_attackButton).onClick += OnAttackButtonClick;
        AwardManager.OnAwardValueChanged += AwardManager_OnAwardValueChanged;
        UIEventListener.Get(_myBossButton).onClick += OnMyBossClick;
        UIEventListener.Get(_otherBossButton).onClick += OnOtherBossClick;
        UIEventListener.Get(_signWaitButton).onClick += OnClickSignWaitBtn;
        GuildWarNewManager.OnChangeLine += OnChangedLine;
        GuildWarNewManager.OnChooseBoss += OnChooseBoss;
    }

    private void OnChooseBoss()
    {
        RefreshUI();
    }

    private void OnChangedLine(int arg1, int arg2)
    {
        // Re-checks the attack button after a line change without running a full refresh.
        _attackButton.SetActive(GuildWarNewManager.CanAttackBoss());
    }

    private void OnOtherBossClick(GameObject go)
    {
        if (GuildWarNewManager.GetStatus() == GuildWarNewManager.GuildWarNewStatus.Fight && GuildWarNewManager.currentMatchType > 0)
        {
            if (GuildWarNewManager.CanAttackBoss())
            {
                // Clicking the enemy boss reuses the attack button path, passing null because that
                // handler does not read its argument.
                OnAttackButtonClick(null);
            }
        }
    }    

    private void OnMyBossClick(GameObject go)
    {
        int status = GuildWarNewManager.GetStatus();
        // Boss selection opens in the AssignRole and Fight phases; in any other phase a floating
        // tip is shown instead.
        if (status == GuildWarNewManager.GuildWarNewStatus.AssignRole || status == GuildWarNewManager.GuildWarNewStatus.Fight)
        {
            UIManager.ShowModule(HotfixUIModuleName.GuildWarNewSelectBossPanel);
        }
        else
        {
            UIManager.ShowFloatTips("布阵期间，才能选择和查看镇守boss", 1);
        }
    }

    private void AwardManager_OnAwardValueChanged(AwardTimesInfo obj)
    {
        // Changes to any other award are ignored.
        if (obj.Id == HotProjectDefined.guildWarFightActionAwardId)
        {
            RefreshUI();
        }
    }

    private void OnAttackButtonClick(GameObject go)
    {
        // With no action points left, the attack stops at a tip. Otherwise a FightParam is built
        // and handed to the setup panel, which calls EnterFight through goCallBack.
        if (GuildWarNewManager.GetLeftActionPoint() <= 0)
        {
            UIManager.ShowFloatTips("当前行动点数为0，无法行动", 1f);
            return;
        }
        var fightParam = new FightParam();
        fightParam.fightWayType = FightWayType.GUILD_WAR_NEW;
        fightParam.showEnemy = false;
        fightParam.goLabelDes = LangDefined.GetText("进攻");
        fightParam.goCallBack = EnterFight;
        fightParam.isSaveMode = false;

        SectionDefinition sectionDefinition = DuplicateDefined.GetInstance().GetSectionDefinition(HotProjectDefined.guildWarBossSectionId);
        // If the boss section is not found, sceneDef is left unset and the setup panel opens
        // without it.
        if (sectionDefinition != null)
        {
            fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDefinition.bgPreview);
        }
        UIManager.ShowModule("FightSettingPanel2", fightParam);
    }

    private void EnterFight(FightParam obj)
    {
        // The first argument is always 0, and the skip choice comes from the FightParam returned
        // by the setup panel.
        GuildWarNewManager.EnterFight(0, obj.isSkipFight);
    }

    public override void Start()
    {
    }

    public void Init(TextureMount textureMount)
    {
        _textureMount = textureMount;
        _mapPanel.Init();
        RefreshUI();
    }

    Texture2D GetTexture(GuildWarNewStatusInfo info)
    {
        // A missing status or a boss id of 0 falls back to the texture keyed "1". Otherwise the
        // boss id is the key, so boss 3 uses "3".
        if (info == null || info.bossId == 0)
        {
            return _textureMount.GetTexture("1");
        }
        return _textureMount.GetTexture(info.bossId.ToString());
    }

    public void RefreshUI()
    {
        // GuildManager.currentGuildInfo must be set, since its name is read in every phase.
        _myGuildLabel.text = GuildManager.currentGuildInfo.name;
        _myBossTexture.mainTexture = GetTexture(GuildWarNewManager.myFightStatus);       
        if (GuildWarNewManager.GetStatus() == GuildWarNewManager.GuildWarNewStatus.Fight && GuildWarNewManager.currentMatchType > 0)
        {
            // The action count shows only once a current line is set, that is, when GetCurrentLine
            // is non-zero.
            _timesLabel.gameObject.SetActive(GuildWarNewManager.GetCurrentLine() != 0);
            _pointLabel.gameObject.SetActive(false);
            _signWaitButton.gameObject.SetActive(false);
            _attackButton.gameObject.SetActive(GuildWarNewManager.CanAttackBoss());
            _otherBossTexture.mainTexture = GetTexture(GuildWarNewManager.otherFightStatus);
            _timesLabel.text = GuildWarNewManager.GetLeftActionPoint().ToString();
            _otherBossButton.SetActive(true);
            if (GuildWarNewManager.otherFightStatus == null)
            {
                _otherBossIcon.gameObject.SetActive(false);               
                _otherGuildLabel.gameObject.SetActive(false);
                _powerLabel.gameObject.SetActive(false);
            }
            else
            {
                _otherGuildLabel.gameObject.SetActive(true);
                _otherGuildLabel.text = GuildWarNewManager.otherFightStatus.guildName;
                _otherBossIcon.gameObject.SetActive(false);
                _powerLabel.gameObject.SetActive(true);
                // The value from CaculateFightAdd is shown with two decimals, so 1.5 becomes
                // "1.50".
                _powerLabel.text = GuildWarNewManager.CaculateFightAdd().ToString("0.00");
            }
        }
        else
        {
            _otherBossIcon.gameObject.SetActive(false);
            _timesLabel.gameObject.SetActive(false);
            _pointLabel.gameObject.SetActive(false);
            _powerLabel.gameObject.SetActive(false);
            _otherBossButton.SetActive(false);
            _attackButton.SetActive(false);

            // The sign-wait button appears once sign-ups reach the total defender capacity, which
            // is the per-fort limit times the number of defense entries. For example, a limit of 5
            // with 9 entries gives 45.
            int maxNum = (int)(HotProjectDefined.guildWarDefenceNum * GuildWarDefenseDefined.GetInstance().dict.Count);
            _signWaitButton.SetActive(GuildWarNewManager.signInUsers.Count >= maxNum);
        }
    }

    private void OnClickSignWaitBtn(GameObject go)
    {
        UIManager.ShowModule(HotfixUIModuleName.GuildWarNewSignWaitPanel);
    }
}
}

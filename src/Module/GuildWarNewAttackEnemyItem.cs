/*
 * Shows a guild war defender row with head icon, fight power, hero formation, remaining strength,
 * a lose marker and either an attack button or a countdown. RefreshUI never offers an attack on
 * own-guild rows, on positions the manager says cannot be attacked, or on lost defenders.
 * Otherwise a cooldown of guildWarDefenceCdTime seconds after attackTime shows a countdown until
 * the attack button reappears. A per-second Tick callback updates the countdown. Clicking attack
 * opens FightSettingPanel2 with a callback that sends the fight request. The hero formation item
 * is driven through reflection helpers and re-initialised on matching mirror results.
 */
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Qingame.Utils;
using Dalnoro.App.Fight;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class GuildWarNewAttackEnemyItem : IGameHotFixItemInterface
    {
        private UILabel _nameLabel;
        private UILabel _fightLabel;
        private PlayerHeadIcon _icon;
        public GuildWarHeroFormationItem _heroItem;
        private GuildWarNewUserInfo _info;
        private GameObject _attackButton;
        private UILabel _noAttackLabel;
        private UILabel _phyLabel;
        private GameObject _loseSprite;
        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _heroItem = transform.Find("Heros/GuildWarHeroFormationItem").gameObject.AddComponent<GuildWarHeroFormationItem>();
            _fightLabel = transform.Find("FightLabel").GetComponent<UILabel>();
            _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Icon").gameObject);
            _attackButton = transform.Find("AttackButton").gameObject;
            _noAttackLabel = transform.Find("NoAttackLabel").GetComponent<UILabel>();
            _noAttackLabel.gameObject.SetActive(false);
            _phyLabel = transform.Find("PhyLabel").GetComponent<UILabel>();
            _loseSprite = transform.Find("LoseSprite").gameObject;
        }
        public void RefreshUI()
        {
            // The tick is removed first so repeated refreshes never stack per-second callbacks; it
            // is re-added only while a countdown runs.
            Tick.RemoveSecondsInvoke(OnSecond);
            if (_info != null)
            {
                _icon.Init(_info.userInfo.headId, _info.userInfo.headBorderId, _info.userInfo.headPath);
                _icon.SetSize(80, 80);
                _icon.levelLabel = "lv." + _info.userInfo.level;
                _nameLabel.text = _info.userInfo.nickName;
                _fightLabel.text = _info.fightPower + "";
                // Reflection writes the formation item's private _iconSize before calling its Init
                // with this player's mirror data.
                ClassPrivateTool.SetPrivateField(_heroItem, "_iconSize", 7000, null);
                ClassPrivateTool.CallpublicMethod(_heroItem, "Init", new object[] { _info.mirrorInfo.mirrorInfo });

                bool isLose = false;
                var fortInfo = GuildWarNewManager.otherForts[_info.pos];
                if (fortInfo != null && !fortInfo.isPass)
                {
                    // A defender is lost only when its fort exists, is not passed and physical
                    // exceeds guildWarStrength. With strength 10, a physical of 10 leaves 0 left
                    // but is not lost, while 11 is lost.
                    isLose = _info.physical > HotProjectDefined.guildWarStrength;
                }
                else
                {
                    isLose = false;
                }
                _loseSprite.SetActive(isLose);
                if (_info.isOurGuild)
                {
                    _attackButton.SetActive(false);
                    _noAttackLabel.gameObject.SetActive(false);
                }
                else if (GuildWarNewManager.CanAttackPos(_info.pos))
                {
                    if (!isLose)
                    {
                        if (_info.attackTime != 0)
                        {
                            // With attackTime at 12:00:00 and a cooldown of 60 seconds the wait
                            // ends at 12:01:00. At 12:00:45 the label shows 15 seconds and the
                            // tick starts.
                            TimeSpan ts = _info.attackTime.ToServerLocalDateTime().AddSeconds(HotProjectDefined.guildWarDefenceCdTime) - TimeManager.GetServerLocalDateTime();
                            if (ts.TotalSeconds > 0)
                            {
                                _attackButton.SetActive(false);
                                _noAttackLabel.gameObject.SetActive(true);
                                _noAttackLabel.text = string.Format("{0}秒后可攻击", (int)ts.TotalSeconds);
                                Tick.AddSecondsInvoke(OnSecond);
                            }
                            else
                            {
                                Tick.RemoveSecondsInvoke(OnSecond);
                                _noAttackLabel.gameObject.SetActive(false);
                                _attackButton.SetActive(true);

                            }
                        }
                        else
                        {
                            _noAttackLabel.gameObject.SetActive(false);
                            _attackButton.SetActive(true);
                        }
                    }
                    else
                    {
                        _attackButton.SetActive(false);
                        _noAttackLabel.gameObject.SetActive(false);
                    }
                }
                else
                {
                    _attackButton.SetActive(false);
                    _noAttackLabel.gameObject.SetActive(false);
                }
                var phy = GetLeftPhy();
                _phyLabel.text = phy + "";
            }
        }
        /// <summary>
        /// Remaining strength is clamped at zero: strength 10 with physical 7 gives 3, and physical
        /// 12 gives 0.
        /// </summary>
        private int GetLeftPhy()
        {
            int phy = HotProjectDefined.guildWarStrength - _info.physical;
            if (phy < 0) phy = 0;
            return phy;
        }
        private void OnSecond()
        {
            RefreshAttackTimeLabel();
        }
        /// <summary>
        /// Runs each second while the countdown is registered. Once the wait is over, or attackTime
        /// is 0, it shows the attack button and unregisters itself. It does not recheck the lose or
        /// own-guild state.
        /// </summary>
        private void RefreshAttackTimeLabel()
        {
            if (_info.attackTime != 0)
            {
                TimeSpan ts = _info.attackTime.ToServerLocalDateTime().AddSeconds(HotProjectDefined.guildWarDefenceCdTime) - TimeManager.GetServerLocalDateTime();
                if (ts.TotalSeconds > 0)
                {
                    _noAttackLabel.gameObject.SetActive(true);
                    _noAttackLabel.text = string.Format("{0}秒后可攻击", (int)ts.TotalSeconds);
                    _attackButton.SetActive(false);
                }
                else
                {
                    _noAttackLabel.gameObject.SetActive(false);
                    _attackButton.SetActive(true);
                    Tick.RemoveSecondsInvoke(OnSecond);
                }
            }
            else
            {
                _noAttackLabel.gameObject.SetActive(false);
                _attackButton.SetActive(true);
                Tick.RemoveSecondsInvoke(OnSecond);
            }
        }
        public void Init(GuildWarNewUserInfo info)
        {
            _info = info;
            RefreshUI();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_attackButton).onClick -= OnAttackButtonClick;
            GuildWarNewManager.OnMirrorRes -= OnMirrorResBack;
            // Unregisters the tick so a hidden row stops updating its countdown.
            Tick.RemoveSecondsInvoke(OnSecond);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_attackButton).onClick += OnAttackButtonClick;
            GuildWarNewManager.OnMirrorRes += OnMirrorResBack;
        }
        private void OnMirrorResBack(bool isMy, int pos)
        {
            // Results for the other guild side are ignored. A position of -1 applies to every row
            // on that side, while any other value must match this row's position.
            if (isMy != _info.isOurGuild)
                return;
            if (pos != -1 && pos != _info.pos)
                return;
            ClassPrivateTool.CallpublicMethod(_heroItem, "Init", new object[] { _info.mirrorInfo.mirrorInfo });
        }
        private void OnAttackButtonClick(GameObject go)
        {
            EnterFight();
        }
        /// <summary>
        /// Opens the fight settings panel. Its goCallBack is the EnterFight(FightParam) overload
        /// below, which the panel calls back with its parameters. The scene comes from the guild
        /// war boss section's background when that section definition is found.
        /// </summary>
        private void EnterFight()
        {
            FightParam param = new FightParam();
            param.fightWayType = 56;
            param.showEnemy = false;
            param.goLabelDes = LangDefined.GetText("进攻");
            param.goCallBack = EnterFight;
            param.isSaveMode = false;
            SectionDefinition def = DuplicateDefined.GetInstance().GetSectionDefinition(HotProjectDefined.guildWarBossSectionId);
            if (def is SectionDefinition)
            {
                param.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(def.bgPreview);
            }
            UIManager.ShowModule("FightSettingPanel2", param);
        }
        /// <summary>
        /// At zero remaining strength the player confirms first, and the request is then sent with
        /// skip set to true whatever the panel chose. Otherwise the panel's skip choice is passed
        /// through.
        /// </summary>
        private void EnterFight(FightParam obj)
        {
            if (GetLeftPhy() == 0)
            {
                UIManager.ShowAlert("DefaultConfirmAlertPanel", "当前玩家体力为0,进攻将直接胜利并消耗1点行动点,是否确定？", p =>
                {
                    GuildWarNewManager.EnterFight(_info.userInfo.userId, true);
                });
            }
            else
            {
                GuildWarNewManager.EnterFight(_info.userInfo.userId, obj.isSkipFight);
            }
        }
        public override void Start()
        {
        }
    }
}

/*
 * Draws one boss entry in the guild dungeon boss list: name, monster icon, and whether the boss is
 * fightable, already killed, or still locked. Init takes the boss definition from the loop-list
 * data, and RefreshUI and each boss-state callback redraw it against the handler's current level.
 * The select highlight follows OnItemSelected and is cleared on each Init.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.Guild;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;


namespace Dalnoro.Module
{
    public class GuildDuplicateBoss:IGameHotFixLoopItemInterface
    {
        private UILabel _nameLabel;
        private GameObject _select;
        private GameObject _fight;
        private GameObject _killed;
        private GameObject _unlocked;
        private ToggleButton _toggle;
        private ToggleButton _toggle1;
        private App.UI.CommonIcon _icon;
        private GuildBossDefinition _bossDef;
        private Dalnoro.App.UI.HotfixCurrencyLoopBaseInfo _baseInfo;
        public override void Awake()
        {
            Transform tf = gameObject.transform;
            _nameLabel = tf.Find("NameLabel").GetComponent<UILabel>();
            _select = tf.Find("Select").gameObject;
            _fight = tf.Find("Fight").gameObject;
            _killed = tf.Find("Killed").gameObject;
            _unlocked = tf.Find("Unlocked").gameObject;
            _toggle = tf.Find("Fight/Toggle").GetComponent<ToggleButton>();
            _toggle1 = tf.Find("Killed/Toggle").GetComponent<ToggleButton>();
        }

        /// <summary>
        /// _bossDef is replaced only when the extended dictionary exists; with a null dictionary
        /// the previous definition stays.
        /// </summary>
        public override void Init(object obj)
        {
            _select.SetActive(false);
            _baseInfo = obj as Dalnoro.App.UI.HotfixCurrencyLoopBaseInfo;
            if (_baseInfo.hotfixExtendedDict != null)
            {
                _bossDef = _baseInfo.hotfixExtendedDict["info"] as GuildBossDefinition;
            }
        }

        /// <summary>
        /// Compares this boss's level with the handler's current level. For example, with current
        /// level 5 already ended: level 6 shows Fight, level 5 and level 4 show Killed, and level 7
        /// shows the Unlocked object. If level 5 is not ended, level 5 shows Fight and level 6
        /// shows the Unlocked object.
        /// </summary>
        private void RefreshStare()
        {
            if (_bossDef != null)
            {
                uint curLevelId = HotfixGuildManager.duplicateBossHandler.currentInfo.levelId;
                if (_icon == null)
                {
                    // The icon is fetched from the shared icon cache once and reused on later
                    // refreshes.
                    _icon = GameObjectPoolManager.iconCache.AddOrGetComponent<App.UI.CommonIcon>(gameObject.transform.Find("Icon").gameObject, _icon);
                }
                MonsterDefinition moster = MonsterDefined.GetInstance().GetMonsterDefinition(_bossDef.bossBgId);
                if (moster != null)
                {
                    _icon.SetSize(60, 60, false);
                    _icon.Init(0, moster.unitId, moster.rank);
                }

                if (_bossDef.levelId > curLevelId)//于未解锁
                {
                    if (_bossDef.levelId == curLevelId + 1 && HotfixGuildManager.duplicateBossHandler.IsEndCurrent())
                    {
                        _fight.SetActive(true);
                        _killed.SetActive(false);
                        _unlocked.SetActive(false);
                    }
                    else
                    {
                        _fight.SetActive(false);
                        _killed.SetActive(false);
                        _unlocked.SetActive(true);
                    }
                }
                else if (_bossDef.levelId < curLevelId)
                {
                    _fight.SetActive(false);
                    _killed.SetActive(true);
                    _unlocked.SetActive(false);
                }
                else
                {
                    if (HotfixGuildManager.duplicateBossHandler.IsEndCurrent())//boss死亡
                    {
                        _fight.SetActive(false);
                        _killed.SetActive(true);
                        _unlocked.SetActive(false);
                    }
                    else
                    {
                        _fight.SetActive(true);
                        _killed.SetActive(false);
                        _unlocked.SetActive(false);
                    }
                }
                // Both toggles get the same value, true only for levels above 30.
                _toggle.selected = _bossDef.levelId > 30;
                _toggle1.selected = _bossDef.levelId > 30;
            }
        }

        private void OnBossStateBack()
        {
            RefreshStare();
        }


        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            HotfixGuildManager.duplicateBossHandler.OnBossStateBack -= OnBossStateBack;
        }

        /// <summary>
        /// While enabled, every boss-state callback from the handler redraws the state, whichever
        /// boss it concerns.
        /// </summary>
        public override void OnEnable()
        {
            HotfixGuildManager.duplicateBossHandler.OnBossStateBack += OnBossStateBack;
        }

        public override void OnItemSelected(bool flag)
        {
            _select.SetActive(flag);
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (_bossDef != null)
            {
                _nameLabel.text = _bossDef.bossName;
            }
            RefreshStare();
        }
        public override void Start()
        {
        }
    }
}

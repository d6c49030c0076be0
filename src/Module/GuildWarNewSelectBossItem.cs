/*
 * Shows one guild war boss card: its model, name, camp and profession icons, and either a selected
 * marker or a select button. Init stores the level definition and calls RefreshUI. The button asks
 * GuildWarNewManager to choose this boss, and the manager's OnChooseBoss event makes each
 * subscribed card run RefreshUI again, so the selected state moves between cards. Handlers are
 * attached in OnEnable and removed in OnDisable, so disabled cards ignore selection changes. Init
 * must run before the card is clicked or refreshed, because both read _def.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GuildWarNewSelectBossItem : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        UILabel _nameLabel;

        GameObject _selectButton;

        GameObject _selectedSprite;

        LevelDefinition _def;

        UIModelView _model;

        UISprite _campSprite;

        UISprite _proSprite;

        public override void Awake()
        {
            _nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
            _selectButton = this.transform.Find("SelectButton").gameObject;
            _selectedSprite = this.transform.Find("SelectedSprite").gameObject;
            // The model view is added as a new component on the Icon child, not looked up.
            _model = this.transform.Find("Icon").AddComponent<UIModelView>();
            _campSprite = this.transform.Find("CampSprite").GetComponent<UISprite>();
            _proSprite = this.transform.Find("ProSprite").GetComponent<UISprite>();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(_selectButton).onClick -= OnSelectButtonClick;
            GuildWarNewManager.OnChooseBoss -= OnChooseBossBack;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_selectButton).onClick += OnSelectButtonClick;
            GuildWarNewManager.OnChooseBoss += OnChooseBossBack;
        }

        void OnChooseBossBack()
        {
            RefreshUI();
        }

        void OnSelectButtonClick(GameObject go)
        {
            // The choice is sent by level id; the card redraws only when OnChooseBoss fires.
            GuildWarNewManager.ChooseBoss(_def.id);
        }

        public override void Start()
        {
        }

        public void Init(LevelDefinition levelDefinition)
        {
            this._def = levelDefinition;
            RefreshUI();
        }

        void RefreshUI()
        {
            // The monster is looked up by the level's boss id. If no monster definition exists,
            // only the level name is set, and the model and icons keep what they last showed.
            var monsterDef = MonsterDefined.GetInstance().GetMonsterDefinition(_def.bossId);
            if (monsterDef != null)
            {
                _model.InitNew(monsterDef.unitId, monsterDef.rank, 70f);
                _nameLabel.text = monsterDef.name;
                var unitDef = UnitDefined.GetInstance().GetUnitDefinition(monsterDef.unitId);
                // The camp and profession icons change only when the unit definition is found.
                if (unitDef != null)
                {
                    _campSprite.spriteName = UIUtil.GetCommonIconCamp(unitDef.camp);
                    _proSprite.spriteName = UIUtil.GetCommonIconProfessionNoBg(unitDef.profession);
                }
            }
            else
            {
                _nameLabel.text = _def.name;
            }


            // The card whose level id matches the boss in the player's fight status shows the
            // selected marker and never the button.
            if (GuildWarNewManager.myFightStatus.bossId == _def.id)
            {
                _selectedSprite.SetActive(true);
                _selectButton.SetActive(false);
            }
            else
            {
                _selectedSprite.SetActive(false);

                // Only the guild leader sees the select button, and only while the manager reports
                // status value 3. Other players and other status values leave it hidden.
                if (GuildManager.currentGuildInfo.leaderId == UserManager.roleId)
                {
                    if (GuildWarNewManager.GetStatus() == 3)
                    {
                        _selectButton.SetActive(true);
                    }
                    else
                    {
                        _selectButton.SetActive(false);
                    }
                }
                else
                {
                    _selectButton.SetActive(false);
                }
            }
        }
    }
}

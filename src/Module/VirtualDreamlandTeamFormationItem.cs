/*
 * Shows one of three team slots on a formation screen: the hero lineup, pet, fight power and name,
 * for either a player's team member or an enemy wave. The owner must set the public pos field
 * before calling Init, because Init uses it to choose the slot title and which move buttons
 * appear. Init then branches to RefreshFormation for players or RefreshMonster for enemies. For
 * another player's member, the lineup arrives later through the manager's OnDefenceInfoBack event.
 * OnEnable subscribes to that event and the button clicks, and OnDisable removes them. Up and down
 * clicks report the slot through OnPosMove so the owner can reorder.
 */
using Dalnoro.App;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.App.Arena;

namespace Dalnoro.Module
{
    public class VirtualDreamlandTeamFormationItem : IGameHotFixItemInterface
    {
        FriendInfoFormationGroup _formationGroup;

        public FriendTeamMemberInfo info;
        /// <summary>
        /// Slot index 0..2, assigned by the owner; it selects the title, the enemy wave and the
        /// move buttons.
        /// </summary>
        public int pos;
        private TopArenaChampFormationPetItem _pet;

        UILabel _fightPowerLabel;

        PlayerHeadIcon _icon;
        UILabel _nameLabel;
        UILabel _posLabel;

        UIGrid _moveGrid;
        GameObject _upBtn;
        GameObject _downBtn;

        bool _isEnemy;

        LevelDefinition _levelDef;
        /// <summary>
        /// Receives (isUp, pos) when a move button is clicked.
        /// </summary>
        public Action<bool, int> OnPosMove;

        public override void Awake()
        {
            _formationGroup = this.transform.Find("Formation/Heros").AddComponent<FriendInfoFormationGroup>();
            _pet = this.transform.Find("Formation/Pet/PetChampFormationItem").AddComponent<HotfixItem>().InitWithHotfixName(nameof(TopArenaChampFormationPetItem)).panel as TopArenaChampFormationPetItem;
            _fightPowerLabel = this.transform.Find("Formation/FightPower").GetComponent<UILabel>();

            _nameLabel = this.transform.Find("NicknameLabel").GetComponent<UILabel>();
            _posLabel = this.transform.Find("PosLabel").GetComponent<UILabel>();

            _moveGrid = this.transform.Find("MoveGrid").GetComponent<UIGrid>();
            _upBtn = this.transform.Find("MoveGrid/UpBtn").gameObject;
            _downBtn = this.transform.Find("MoveGrid/DownBtn").gameObject;
        }

        public void Init(bool isEnemy, FriendTeamMemberInfo info, LevelDefinition levelDef)
        {
            _isEnemy = isEnemy;
            _levelDef = levelDef;
            this.info = info;
            // pos 0, 1 and 2 each get their own localized title; any other value leaves the label
            // unchanged.
            switch (pos)
            {
                case 0:
                    _posLabel.text = LangDefined.GetText("前锋");
                    break;
                case 1:
                    _posLabel.text = LangDefined.GetText("中坚");
                    break;
                case 2:
                    _posLabel.text = LangDefined.GetText("大将");
                    break;
            }
            if (!_isEnemy)
            {
                RefreshFormation();
            }
            else
            {
                RefreshMonster();
            }
        }

        void RefreshFormation()
        {
            // Up is hidden on the first slot and down on the third, so a member cannot be moved
            // past either end.
            _upBtn.gameObject.SetActive(pos > 0);
            _downBtn.gameObject.SetActive(pos < 2);
            //刷新头像
            if (info != null)
            {
                if (_icon == null)
                {
                    // The head icon is created on first use and then kept.
                    _icon = AssetManager.AddUIComponent<PlayerHeadIcon>(this.transform.Find("PlayerHead").gameObject);
                }
                _nameLabel.text = info.Nickname;
                _icon.gameObject.SetActive(true);
                _icon.Init(info.HeadImgId, info.HeadBorder, string.Empty);
                // The local player's own member uses the locally stored formation right away.
                if(info.userId == Dalnoro.App.User.UserManager.roleId)
                {
                    var set = VirtualDreamlandTeamManager.GetFormation(false);
                    RefresDefence(set);
                }
                else
                {
                    // Other members show an empty lineup and "??" until the requested defence info
                    // arrives in OnDefenceInfoBack.
                    _formationGroup.Clear();
                    _fightPowerLabel.text = "??";
                    _pet.Init(null);
                    VirtualDreamlandTeamManager.GetDefenceInfo(info.userId);
                }
            }
        }

        void RefreshMonster()
        {
            // Enemy slots cannot be reordered and show no head or name.
            _upBtn.gameObject.SetActive(false);
            _downBtn.gameObject.SetActive(false);
            if(_icon != null)
            {
                _icon.Clear();
                _icon.gameObject.SetActive(false);
            }
            List<HeroInfo> heroInfos = new List<HeroInfo>();
            long fight = 0;
            if (_levelDef != null && _levelDef.waveList != null)
            {
                // Each slot shows the wave at its own index, so slot 2 needs at least three waves.
                // Otherwise the lineup is empty and the fight power is 0.
                if (_levelDef.waveList.Length > pos)
                {
                    var wave = _levelDef.waveList[pos];
                    if (wave.spawnerList != null)
                    {
                        for (int i = 0; i < wave.spawnerList.Length; i++)
                        {
                            var spawner = wave.spawnerList[i];
                            if (spawner.monsterDef != null)
                            {
                                var protoUnit = new HeroInfo();
                                protoUnit.unitId = spawner.monsterDef.unitId;
                                protoUnit.rank = spawner.monsterDef.rank;
                                protoUnit.level = spawner.monsterDef.level;
                                protoUnit.advanced = spawner.monsterDef.advanced;
                                protoUnit.cellIndex = spawner.cellIndex;
                                heroInfos.Add(protoUnit);

                                // Fight power is the sum over every spawned monster in that wave.
                                fight += VirtualDreamlandTeamManager.GetMonsterFight(spawner.monsterDef);
                            }
                        }
                    }
                }
            }
            _formationGroup.Init(heroInfos, 86);
            _pet.Init(null);
            _fightPowerLabel.text = fight.ToString();
            _nameLabel.text = string.Empty;
        }

        void OnDefenceInfoBack(ArenaDefenceInfo defenceInfo)
        {
            // Every item receives this event. Enemy items ignore it, and player items keep only a
            // reply whose userId matches their member.
            if (_isEnemy) return;
            if(info != null)
            {
                if(defenceInfo != null && defenceInfo.userId == info.userId)
                {
                    _formationGroup.Init(defenceInfo.heros, 86);
                    PetNewInfo petInfo = null;
                    // The pet is the first entry of the reply's PetList, if there is one;
                    // otherwise the pet view is reset with null.
                    if (defenceInfo.emptyHotObject != null && defenceInfo.emptyHotObject.TryGetValue("PetList", out var vPetList))
                    {
                        var petList = vPetList as List<PetNewInfo>;
                        if (petList != null && petList.Count > 0)
                        {
                            petInfo = petList[0];
                        }
                    }
                    _pet.Init(petInfo);
                    //刷新战力
                    _fightPowerLabel.text = defenceInfo.fightPower.ToString();
                }
            }
        }

        void RefresDefence(FightSettingInfo settingInfo)
        {
            var heros = new List<HeroInfo>();
            PetNewInfo petInfo = null;
            if(settingInfo != null)
            {
                if (settingInfo.list != null)
                {
                    for (int i = 0; i < settingInfo.list.Count; i++)
                    {
                        var fightPosInfo = settingInfo.list[i];
                        // Entries whose hero uid is not found are skipped; the rest take their
                        // cell index from the saved formation.
                        HeroInfo heroInfo = HeroManager.GetInfoByUid(fightPosInfo.uid);
                        if (heroInfo != null)
                        {
                            heroInfo.cellIndex = fightPosInfo.cellIndex;
                            heros.Add(heroInfo);
                        }
                    }
                }
                if(settingInfo.petList != null && settingInfo.petList.Count > 0)
                {
                    // Only the first pet in the setting is shown.
                    petInfo = PetNewManager.GetPetInfoByUid(settingInfo.petList[0].uid);
                }
            }
            _formationGroup.Init(heros, 86);
            _pet.Init(petInfo);
            // Fight power comes from the formation handler, not from the heroes gathered here.
            _fightPowerLabel.text = FightManager.formationHandler.GetFightPower(64).ToString();
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            VirtualDreamlandTeamManager.OnDefenceInfoBack -= OnDefenceInfoBack;
            UIEventListener.Get(_upBtn).onClick -= OnClickUpBtn;
            UIEventListener.Get(_downBtn).onClick -= OnClickDownBtn;
        }

        public override void OnEnable()
        {
            // These subscriptions pair with the removals in OnDisable, so a disabled item gets
            // neither defence replies nor clicks.
            VirtualDreamlandTeamManager.OnDefenceInfoBack += OnDefenceInfoBack;
            UIEventListener.Get(_upBtn).onClick += OnClickUpBtn;
            UIEventListener.Get(_downBtn).onClick += OnClickDownBtn;
        }

        void DispatchPosMove(bool isUp,int index)
        {
            if (OnPosMove != null)
            {
                OnPosMove(isUp, index);
            }
        }

        void OnClickUpBtn(GameObject go)
        {
            DispatchPosMove(true, pos);
        }

        void OnClickDownBtn(GameObject go)
        {
            DispatchPosMove(false, pos);
        }

        public override void Start()
        {
        }
    }
}

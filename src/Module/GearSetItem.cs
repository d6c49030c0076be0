/*
 * Draws one player card in the room setup: avatar, name, the lineup for a fight type and the
 * position that lineup holds. Init records the user and fight type, creates the head icon and
 * nested GearSetFormationItem on first use, then calls RefreshFormation and RefreshPos. The local
 * player's lineup comes from the local formation handler, and another player's from GearManager. A
 * later OnRoomFightBack event for that user redraws it. OnDisable zeroes userId, fightType and
 * pos, so the getters read 0 while the item is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Gear;
using Dalnoro.App.Loader;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 龙之战车角色设置item
    /// </summary>
    public class GearSetItem : IGameHotFixItemInterface
    {
        private GearSetFormationItem _fight;

        private UILabel _nameLabel;
        private PlayerHeadIcon _head;
        private UILabel _userLabel;
        private GameObject _select;
        private GameObject _shareLabel;

        private int _pos;
        public int pos { get { return _pos; } }
        private uint _userId;
        public uint userId { get { return _userId; } }

        private int _fightType;
        public int fightType { get { return _fightType; } }

        public override void Awake()
        {
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _userLabel = transform.Find("UserLabel").GetComponent<UILabel>();
            _select = transform.Find("Select").gameObject;
            _shareLabel = transform.Find("ShareLabel").gameObject;
        }

        public void Init(uint userId, int fightType)
        {
            // The head and formation child are created only on the first Init, so calling Init
            // again does not add more components.
            if (_head == null)
            {
                _head = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Head").gameObject);
            }

            _userId = userId;
            _fightType = fightType;

            if (_fight == null)
            {
                var fight = transform.Find("Fight").AddComponent<HotfixItem>();
                fight.InitWithHotfixName(typeof(GearSetFormationItem).Name);
                _fight = fight.panel as GearSetFormationItem;
            }

            // The local player is drawn from UserManager and gets no share label. Others come from
            // the room user info; when that info is missing, the head keeps its previous image and
            // the name becomes empty.
            if (_userId == UserManager.roleId)
            {
                _head.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath);
                _userLabel.text = UserManager.nickname;
                _shareLabel.SetActive(false);
            }
            else
            {
                GearRoomUserInfo roomUserInfo = GearManager.GetRoomUserInfo(_userId);
                if (roomUserInfo != null)
                {
                    _head.Init(roomUserInfo.headImgId, roomUserInfo.headBorder, roomUserInfo.headPath);
                }
                _userLabel.text = roomUserInfo != null ? roomUserInfo.nickname : string.Empty;
                _shareLabel.SetActive(true);
            }

            RefreshFormation();

            RefreshPos();
        }

        public void RefreshFormation()
        {
            // With fightType 0 the formation child is simply hidden.
            if (_fightType != 0)
            {
                if (_userId == UserManager.roleId)
                {
                    FightSettingInfo settingInfo = FightManager.formationHandler.GetFormation(_fightType);
                    if (settingInfo != null)
                    {
                        //英雄
                        List<HeroInfo> heros = new List<HeroInfo>();
                        for (int i = 0; i < settingInfo.list.Count; i++)
                        {
                            // Empty slots (uid 0) and heroes not found by uid are dropped. The
                            // formation's cellIndex is written onto the HeroInfo that HeroManager
                            // returns, and GearSetFormationItem uses it to place the hero.
                            uint uid = settingInfo.list[i].uid;
                            if (uid != 0)
                            {
                                HeroInfo info = HeroManager.GetInfoByUid(uid);
                                if (info != null)
                                {
                                    info.cellIndex = settingInfo.list[i].cellIndex;
                                    heros.Add(info);
                                }
                            }
                        }
                        //宠物
                        PetNewInfo petInfo = null;
                        // Only the first nonzero pet uid is used. If that lookup returns null, the
                        // pet icon is cleared.
                        for (int i = 0; i < settingInfo.petList.Count; i++)
                        {
                            uint uid = settingInfo.petList[i].uid;
                            if (uid != 0)
                            {
                                petInfo = PetNewManager.GetPetInfoByUid(uid);
                                break;
                            }
                        }
                        SetFormation(heros, petInfo);
                    }
                    else
                    {
                        ClearFormation();
                    }
                }
                else
                {
                    // Another player's formation is requested with the last argument true.
                    // OnRoomFightBack asks again with false and redraws only when the result is
                    // non-null.
                    ArenaDefenceInfo arenaDefenceInfo = GearManager.GetFormation(_userId, _fightType, true);
                    if (arenaDefenceInfo != null)
                    {
                        SetFormation(arenaDefenceInfo.heros, PetUtil.GetPetFromArenaDefenceInfo(arenaDefenceInfo));
                    }
                    else
                    {
                        ClearFormation();
                    }
                }
            }
            else
            {
                ClearFormation();
            }
        }

        public void SetFormation(List<HeroInfo> heros, PetNewInfo petInfo)
        {
            // Before the first Init there is no nested child, so SetFormation and ClearFormation
            // do nothing.
            if (_fight != null)
            {
                _fight.gameObject.SetActive(true);
                _fight.Init(heros, petInfo);
            }
        }


        public void ClearFormation()
        {
            if (_fight != null)
            {
                _fight.gameObject.SetActive(false);
            }
        }

        public void RefreshPos()
        {
            // With userId 0 this returns early and leaves _pos and the name label unchanged.
            if (_userId == 0)
            {
                return;
            }

            _pos = GetPos(_userId, _fightType);

            // 0 is GetPos's not-found result and is shown as unused. Any other value fills {0} in
            // the localized position text; for example, 2 gives the text with 2 in place.
            if (_pos == 0)
            {
                _nameLabel.text = LangDefined.GetText("未使用");
            }
            else
            {
                _nameLabel.text = string.Format(LangDefined.GetText("位置{0}"), _pos);
            }
        }

        private int GetPos(uint userId, int fightType)
        {
            // Looks for the first temporary team entry that matches both user and fight type; no
            // match gives 0.
            var teamInfo = GearManager.temporaryList.Find(p => { return p.userId == userId && p.fightType == fightType; });
            if (teamInfo != null)
            {
                return teamInfo.pos;
            }
            return 0;
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Resets the identity so the getters read 0 while hidden; Init sets it again.
            _pos = 0;
            _userId = 0;
            _fightType = 0;
            GearManager.OnRoomFightBack -= OnRoomFightBack;
        }

        public override void OnEnable()
        {
            GearManager.OnRoomFightBack += OnRoomFightBack;
        }


        private void OnRoomFightBack(uint userId)
        {
            // Reacts only for the user this card shows, only when a fight type is set, and never
            // for the local player, whose lineup comes from the local formation handler.
            if (_userId == userId && _fightType != 0 && _userId != UserManager.roleId)
            {
                ArenaDefenceInfo arenaDefenceInfo = GearManager.GetFormation(_userId, _fightType, false);
                if (arenaDefenceInfo != null)
                {
                    SetFormation(arenaDefenceInfo.heros, PetUtil.GetPetFromArenaDefenceInfo(arenaDefenceInfo));
                }
            }
        }

        public override void Start()
        {

        }

        public void SetSelect(bool v)
        {
            _select.SetActive(v);
        }
    }
}

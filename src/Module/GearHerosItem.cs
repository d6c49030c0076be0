/*
 * Shows one room member's team for one fight type: head, name, up to six hero icons, a pet icon
 * and a description text from GearManager. For the local player the team is read from the saved
 * formation in FightManager.formationHandler; for other users it comes from
 * GearManager.GetFormation, and OnRoomFightBack redraws it when GearManager reports data for that
 * user. Init has to run first, because it builds the icons on its first call and the display
 * methods do nothing without them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Gear;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearHerosItem : IGameHotFixItemInterface {

        private PlayerHeadIcon _head;

        private List<ArenaChampionFormationHeroIcon> _heroList;

        private IconLoad _petIcon;

        private GameObject _select;

        private UILabel _nameLabel;

        private UILabel _stareLabel;

        private int _fightType;

        private uint _userId;

        public int fightType
        {
            get
            {
                return _fightType;
            }
        }

        public uint userId
        {
            get
            {
                return _userId;
            }
        }

        public override void Awake()
        {
            _select = transform.Find("Select").gameObject;
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _stareLabel = transform.Find("StareLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Icons are built only on the first call; later calls just rebind user and fight type.
        /// Missing HeroN children are skipped, so _heroList can hold fewer than six icons.
        /// </summary>
        public void Init(uint userId, int fightType)
        {            
            if (_heroList == null)
            {
                _heroList = new List<ArenaChampionFormationHeroIcon>();
                for (int i = 0; i < 6; i++)
                {
                    Transform heroTrans = transform.Find("Fight/Heros/Hero" + i);
                    if (heroTrans != null)
                    {
                        var icon = heroTrans.AddComponent<ArenaChampionFormationHeroIcon>();
                        _heroList.Add(icon);
                    }
                }
                _petIcon = transform.Find("Fight/PetIcon/Icon").AddComponent<IconLoad>();
                _head = AssetManager.AddUIComponent<PlayerHeadIcon>(transform.Find("Head").gameObject);
            }            
            _userId = userId;
            _fightType = fightType;            
            // The local player's name and head come from UserManager; another user's are set only
            // when GearManager has room info for them, otherwise the previous labels stay.
            if (_userId == UserManager.roleId)
            {
                _nameLabel.text = UserManager.nickname;
                _head.Init(UserManager.HeadImgId, UserManager.HeadBorderId, UserManager.headPath, (byte)1);
            }
            else
            {
                GearRoomUserInfo otherUserInfo = GearManager.GetRoomUserInfo(_userId);
                if (otherUserInfo != null)
                {
                    _nameLabel.text = otherUserInfo.nickname;
                    _head.Init(otherUserInfo.headImgId, otherUserInfo.headBorder, string.Empty, (byte)1);
                }
            }
            RefreshFormation();
            _select.SetActive(false);
            _stareLabel.text = GearManager.GetTemporaryFightDes(_userId, _fightType);
        }

        public void RefreshStare()
        {
            if (_stareLabel != null)
            {
                _stareLabel.text = GearManager.GetTemporaryFightDes(_userId, _fightType);
            }
        }

        public void Select(bool v)
        {
            _select.SetActive(v);
        }

        /// <summary>
        /// For the local player, each hero's cellIndex is copied from its saved slot onto the
        /// HeroInfo before display, slots with uid 0 are skipped, and only the first pet with a
        /// nonzero uid is shown.
        /// </summary>
        private void RefreshFormation()
        {
            if (_userId == UserManager.roleId)
            {
                FightSettingInfo info = FightManager.formationHandler.GetFormation(_fightType);
                if (info != null)
                {
                    //临时阵上英雄列表与阵容设定匹配
                    List<HeroInfo> heros = new List<HeroInfo>();
                    for (int i = 0; i < info.list.Count; i++)
                    {
                        uint uid = info.list[i].uid;
                        if (uid != 0)
                        {
                            HeroInfo heroInfo = HeroManager.GetInfoByUid(uid);
                            if (heroInfo != null)
                            {
                                heroInfo.cellIndex = info.list[i].cellIndex;
                                heros.Add(heroInfo);
                            }
                        }
                    }

                    PetNewInfo pet = null;
                    for (int i = 0; i < info.petList.Count; i++)
                    {
                        uint uid = info.petList[i].uid;
                        if (uid != 0)
                        {
                            pet = PetNewManager.GetPetInfoByUid(uid);                            
                            break;
                        }
                    }
                    SetFormation(heros, pet);
                }
                else
                {
                    ClearFormation();
                }
            }
            else
            {
                ArenaDefenceInfo info = GearManager.GetFormation(_userId, _fightType, true);
                if (info != null)
                {
                    SetFormation(info.heros, PetUtil.GetPetFromArenaDefenceInfo(info));
                }
                else
                {
                    ClearFormation();
                }
            }



        }

        /// <summary>
        /// Sorts heros in place by cellIndex, then walks the icons once, clearing those between the
        /// last filled one and the next hero's UI index. Example: heroes at UI indexes 1 and 4
        /// clear 0, fill 1, clear 2 and 3, fill 4, then clear 5. Heroes whose index is past the
        /// icon count are left out.
        /// </summary>
        public void SetFormation(List<HeroInfo> heros, PetNewInfo petInfo)
        {
            if (_heroList == null)
            {
                return;
            }
            heros.Sort(HeroSort);
            if (petInfo != null)
            {
                _petIcon.Init("Icon/Unit", petInfo.headIconId);
            }
            else
            {
                _petIcon.Clear();
            }
            int last = 0;
            for (int i = 0; i < heros.Count; i++)
            {
                HeroInfo info = heros[i];
                int index = HotfixUIUtil.GetUIIndexByCellIndex(info.cellIndex);
                if (index < _heroList.Count)
                {
                    for (int j = last; j < index; j++)
                    {
                        _heroList[j].Clear();
                    }
                    _heroList[index].Init(info);
                    last = index + 1;
                }
            }
            for (int i = last; i < _heroList.Count; i++)
            {
                _heroList[i].Clear();
            }
        }

        /// <summary>
        /// Ascending cellIndex, so SetFormation meets the UI slots in order.
        /// </summary>
        private int HeroSort(HeroInfo x, HeroInfo y)
        {
            if (x.cellIndex > y.cellIndex)
            {
                return 1;
            }
            else
            {
                if (x.cellIndex < y.cellIndex)
                {
                    return -1;
                }
                return 0;
            }
        }

        /// <summary>
        /// _petIcon is set together with the hero icons in Init, so this does nothing before the
        /// first Init.
        /// </summary>
        public void ClearFormation()
        {
            if (_petIcon != null)
            {
                for (int i = 0; i < _heroList.Count; i++)
                {
                    _heroList[i].Clear();
                }
                _petIcon.Clear();
            }
        }

        private int HeroSort(GearFightHeroInfo x, GearFightHeroInfo y)
        {
            if (x.cellIndex > y.cellIndex)
            {
                return 1;
            }
            else
            {
                if (x.cellIndex < y.cellIndex)
                {
                    return -1;
                }
                return 0;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            GearManager.OnRoomFightBack -= OnRoomFightBack;
        }

        /// <summary>
        /// Subscribed only while enabled, so hidden items skip room updates.
        /// </summary>
        public override void OnEnable()
        {
            GearManager.OnRoomFightBack += OnRoomFightBack;
        }

        /// <summary>
        /// Redraws only for this item's user, when a fight type is set and the user is not the
        /// local player, whose team comes from the saved formation instead.
        /// </summary>
        private void OnRoomFightBack(uint userId)
        {
            if (_userId == userId)
            {
                if (_fightType != 0)
                {
                    if (_userId != UserManager.roleId)
                    {
                        ArenaDefenceInfo _info = GearManager.GetFormation(_userId, _fightType, false);
                        if (_info != null)
                        {
                            SetFormation(_info.heros, PetUtil.GetPetFromArenaDefenceInfo(_info));
                        }
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}

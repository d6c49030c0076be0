// Stand-in for the client's UI component FriendsItem: kept to what the hot-fix uses; its parts are filled on Awake.
// Left empty: UserManager_OnUserDetailInfoBack (src's patches replace them and do not call them); RefreshUI, OnEnable, OnDisable (drawing; src's patches call the original and read nothing it sets).
using System;
using System.Collections.Generic;
using Dalnoro.App.User;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.App.Friends
{
    public class FriendsItem : MonoBehaviour
    {
        private UILabel _nameLabel;
        private ToggleButton _getHeartBtn;
        private ToggleButton _giveHeartBtn;
        private GameObject _online;
        private UILabel _offlineTimeLabel;

        public virtual void Awake()
        {
            ViewParts.Fill(this);
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void UserManager_OnUserDetailInfoBack(UserInfo info)
        {
        }

        public FriendsItemInfo Info;
    }
}

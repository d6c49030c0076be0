// Stand-in for the client's UI component FriendsItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.User;
using UnityEngine;

namespace Dalnoro.App.Friends
{
    public class FriendsItem : MonoBehaviour
    {
        public virtual void Awake()
        {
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

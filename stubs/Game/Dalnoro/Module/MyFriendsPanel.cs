// Stand-in for the client's MyFriendsPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.Friends;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class MyFriendsPanel : BasePanel
    {
        private FriendsListScrollView _myFriendsSV;
        private GameObject _tipsLabel;
        private uint _selectUserId;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public List<FriendsItemInfo> GetFriendsList(bool isSort)
        {
            return default;
        }

        public void Init(uint userid)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void RefreshFriendsList()
        {
        }

        public void ReplaceOldFunction()
        {
        }

        public void ReplaceOldFunction(uint userid)
        {
        }
    }
}

// Stand-in for the client's MyFriendsPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// ReplaceOldFunction stands for the originals src's patch calls: ReplaceOldFunction(userid) is Init's, ReplaceOldFunction() is
// OnEnable's on its first call and OnDisable's on the next.
// Left empty: GetFriendsList, Init, OnEnable, OnDisable, RefreshFriendsList (src's patch replaces them whole).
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

        // Opened as a module with the friend to show (none: 0).
        public override void Init(object obj = null, bool isResume = false)
        {
            Init(obj is uint userid ? userid : 0u);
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

        private bool _listening;

        // OnEnable's original (friends added or removed show in the list), then OnDisable's (they no longer do).
        public void ReplaceOldFunction()
        {
            if (!_listening)
            {
                FriendsManager.OnAddFriendsEvent += OnFriendsAdded;
                FriendsManager.OnDelFriendsEvent += OnFriendDeleted;
            }
            else
            {
                FriendsManager.OnAddFriendsEvent -= OnFriendsAdded;
                FriendsManager.OnDelFriendsEvent -= OnFriendDeleted;
            }
            _listening = !_listening;
        }

        // Init's original: the list opens on the friend given.
        public void ReplaceOldFunction(uint userid)
        {
            _selectUserId = userid;
            RefreshFriendsList();
        }

        private void OnFriendsAdded(List<uint> ids)
        {
            RefreshFriendsList();
        }

        private void OnFriendDeleted(MyFriendInfo info)
        {
            RefreshFriendsList();
        }
    }
}

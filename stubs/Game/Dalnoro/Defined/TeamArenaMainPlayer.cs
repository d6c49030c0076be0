// Stand-in for the client's TeamArenaMainPlayer: holds the fields the hot-fix reads.
// Left empty: OnEnable, OnDisable (Unity messages), RefreshUI (drawing).
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App.FriendTeam;

namespace Dalnoro.Defined
{
    public class TeamArenaMainPlayer : MonoBehaviour
    {
        private void Awake()
        {
            ViewParts.Fill(this);
        }
        public void OnDisable()
        { }
        public void OnEnable()
        { }
        public void RefreshUI()
        { }
        private UILabel _costText;
        public FriendAddTeamInfo _teamInfo;
    }
}

// Stand-in for the client's UI component ArenaMainRankItem: kept to what the hot-fix uses.
// Left empty: OnUserInfoResult (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using Dalnoro.App.User;
using UnityEngine;

namespace Dalnoro.App.Arena
{
    public class ArenaMainRankItem : MonoBehaviour
    {
        public virtual void OnUserInfoResult(UserInfo obj)
        {
        }

        public Dalnoro.App.Rank.RankInfo Info;
    }
}

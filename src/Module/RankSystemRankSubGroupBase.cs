/*
 * Defines the shared shape of a rank sub-page. It holds the root transform and game object, a
 * like-click flag that starts as true, and empty virtual Awake and Refresh hooks that subclasses
 * override.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Guild;
using Dalnoro.App.Rank;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Enums;


namespace Dalnoro.Module
{
    class RankSystemRankSubGroupBase
    {
        public GameObject gameObject;
        public Transform transform;
        public bool canClickLike = true;
        public virtual void Awake(Transform target)
        {

        }

        public virtual void Refresh(uint ranktype, uint serverid, RankInfoList<RankInfo> rankInfo)
        {

        }

    }
}

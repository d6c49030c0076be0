// Stand-in for the client's GuildJoinGroup: a UI part that keeps what it is given; drawing does nothing.
using Dalnoro.App.Guild;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildJoinGroup : MonoBehaviour
    {
        public void OnGuildListBack(List<GuildInfo> infoList)
        {
        }

        public void Init(bool refresh)
        {
        }

        public void OnFindClick(GameObject go)
        {
        }

        public void OnRefreshClick(GameObject go)
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}

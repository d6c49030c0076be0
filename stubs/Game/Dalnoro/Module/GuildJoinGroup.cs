// Stand-in for the client's GuildJoinGroup: a UI part that keeps the guild list it is given; its parts are filled on Awake; drawing does nothing.
// Left empty: Init, OnFindClick, OnRefreshClick (src's patches replace them whole).
using Dalnoro.App.Guild;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildJoinGroup : MonoBehaviour
    {
        private UIInput _input;
        private GameObject _noSearchedSign;
        // The last guild list the server answered; null until the first answer.
        private List<GuildInfo> _infoList;

        private void Awake()
        {
            ViewParts.Fill(this);
            _infoList = null;
        }

        public void OnGuildListBack(List<GuildInfo> infoList)
        {
            _infoList = infoList;
            RefreshUI();
        }

        private void RefreshUI()
        {
            _noSearchedSign.SetActive(_infoList == null || _infoList.Count == 0);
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

        // While shown, the group hears the guild lists the server answers.
        public void OnEnable()
        {
            GuildManager.OnGuildListBack += OnGuildListBack;
        }

        public void OnDisable()
        {
            GuildManager.OnGuildListBack -= OnGuildListBack;
        }
    }
}

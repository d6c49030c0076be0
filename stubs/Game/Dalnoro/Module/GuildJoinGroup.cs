// Stand-in for the client's GuildJoinGroup: a UI part that keeps the guild list it is given; its parts are filled on Awake; drawing does nothing.
// Its find and refresh buttons reach OnFindClick and OnRefreshClick; its list shows a GuildCreateItem per guild
// (_findBtn, _refreshBtn, _grid: the stand-in's own names, src names none).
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
        private GameObject _findBtn;
        private GameObject _refreshBtn;
        private UIGrid _grid;
        // The last guild list the server answered; null until the first answer.
        private List<GuildInfo> _infoList;

        private void Awake()
        {
            ViewParts.Fill(this);
            _infoList = null;
            UIEventListener.Get(_findBtn).onClick += OnFindClick;
            UIEventListener.Get(_refreshBtn).onClick += OnRefreshClick;
        }

        public void OnGuildListBack(List<GuildInfo> infoList)
        {
            _infoList = infoList;
            RefreshUI();
        }

        // A row per guild listed, in the list's order; rows left over are hidden.
        private void RefreshUI()
        {
            _noSearchedSign.SetActive(_infoList == null || _infoList.Count == 0);
            foreach (Transform row in _grid.transform)
            {
                row.gameObject.SetActive(false);
            }
            for (int i = 0; _infoList != null && i < _infoList.Count; i++)
            {
                GameObject row = _grid.transform.GetChild(i).gameObject;
                row.SetActive(true);
                row.GetComponent<GuildCreateItem>().Init(_infoList[i]);
            }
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

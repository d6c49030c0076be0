// Stand-in for the client's ArenaMatchingPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (Unity messages).
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaMatchingPanel : BasePanel
    {
        private byte _arenaType;
        private GameObject _matchingButton;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(System.Object obj = null, bool isResume = false)
        {
        }

        public void OnMatchignListRefresh(List<ArenaPlayerInfo> infoList)
        {
        }

        public void OnRematchingBtnClick(GameObject go)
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

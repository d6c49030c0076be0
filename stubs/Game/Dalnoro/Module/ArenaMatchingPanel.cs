// Stand-in for the client's ArenaMatchingPanel: a UI panel; its parts are filled on Awake. Init keeps the arena type it is opened
// with (ArenaMainType) and shows the arena's opponents; the rematch click (its _matchingButton, as src names it) asks the arena
// handler for new opponents. Each opponent shown, and each of a new list while shown, gets a row (ArenaMatchingItem) made
// from _itemPrefab under _grid (the stand-in's own names).
using System.Collections.Generic;
using Dalnoro.App.Arena;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaMatchingPanel : BasePanel
    {
        private byte _arenaType;
        private GameObject _matchingButton;
        private UIGrid _grid;
        private GameObject _itemPrefab;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_matchingButton).onClick += OnRematchingBtnClick;
        }

        public override void Init(System.Object obj = null, bool isResume = false)
        {
            if (obj != null)
            {
                _arenaType = System.Convert.ToByte(obj);
            }
            OnMatchignListRefresh(ArenaManager.arenaHandler.opponentList);
        }

        public void OnMatchignListRefresh(List<ArenaPlayerInfo> infoList)
        {
            _grid.transform.DestroyChildren();
            foreach (ArenaPlayerInfo info in infoList)
            {
                NGUITools.AddChild(_grid.gameObject, _itemPrefab).AddComponent<ArenaMatchingItem>().Init(info, _arenaType);
            }
            _grid.Reposition();
        }

        public void OnRematchingBtnClick(GameObject go)
        {
            if (_arenaType == ArenaMainType.Arena)
            {
                ArenaManager.arenaHandler.DirectRequestOpponentListToServer(true);
            }
        }

        public void OnEnable()
        {
            ArenaManager.arenaHandler.OnMatchingListRefresh += OnMatchignListRefresh;
        }

        public void OnDisable()
        {
            ArenaManager.arenaHandler.OnMatchingListRefresh -= OnMatchignListRefresh;
        }
    }
}

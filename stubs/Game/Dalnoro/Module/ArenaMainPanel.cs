// Stand-in for the client's ArenaMainPanel: a UI panel; its parts are filled on Awake, Init keeps the arena type, and its patched methods have plain bodies.
// Left empty: RefreshRankList (drawing of the rank list: src's patch only resets its scroll position after it).
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaMainPanel : BasePanel
    {
        private byte _arenaType;
        private ArenaMainRankList _rankList;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // Opened with the arena type (ArenaMainType).
        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj != null)
            {
                _arenaType = System.Convert.ToByte(obj);
            }
        }

        public void RefreshRankList()
        {
        }
    }
}

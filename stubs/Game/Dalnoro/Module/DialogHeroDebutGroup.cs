// Stand-in for the client's DialogHeroDebutGroup: holds the fields the hot-fix reads.
// Left empty: Init (no src job calls it; the debut is drawing).
using UnityEngine;
using System;

namespace Dalnoro.Module
{
    public class DialogHeroDebutGroup : MonoBehaviour
    {
        public int heroId;
        public Transform model;
        public event Action OnBackCall;
        public bool showContent;
        public UIPanel uiPanel;

        // Plays the hero's debut for heroId; drawing does nothing here.
        public void Init()
        {
        }
    }
}

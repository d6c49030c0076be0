// Stand-in for the client's DialogHeroDebutGroup: holds the fields the hot-fix reads.
using UnityEngine;
using System;

namespace Dalnoro.Module
{
    public class DialogHeroDebutGroup : MonoBehaviour
    {
        public int heroId;
        public object model;
        public event Action OnBackCall;
        public bool showContent;
        public UIPanel uiPanel;
    }
}

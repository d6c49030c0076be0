// Stand-in for the client's HeroCommentInputPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroCommentInputPanel : BasePanel
    {
        private GameObject _addButton;
        private uint _heroId;

        private void Awake()
        {
            ViewParts.Fill(this);
        }
    }
}

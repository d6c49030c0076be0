// Stand-in for the client's ArenaResultItem: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Arena;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaResultItem : MonoBehaviour
    {
        private UILabel _scoreLabel;
        private UILabel _scoreOffsetLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(ArenaRecordInfo info)
        {
        }
    }
}

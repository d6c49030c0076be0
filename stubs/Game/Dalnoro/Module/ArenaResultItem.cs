// Stand-in for the client's ArenaResultItem: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing of the record's labels: src's patch reads only the record it is given).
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

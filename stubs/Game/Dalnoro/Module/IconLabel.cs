// Stand-in for the client's IconLabel: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.Module
{
    public class IconLabel : MonoBehaviour
    {
        public ushort type;
        public uint id;
        public string text;
        public int iconSize;

        // Shows the icon of the object (type, id) beside the text.
        public void Init(ushort type, uint id, string text, int iconSize)
        {
            this.type = type;
            this.id = id;
            this.text = text;
            this.iconSize = iconSize;
        }
    }
}

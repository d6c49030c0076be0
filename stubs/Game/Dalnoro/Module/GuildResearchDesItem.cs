// Stand-in for the client's GuildResearchDesItem: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildResearchDesItem : MonoBehaviour
    {
        public string attrType;
        public double nowValue;
        public double nextValue;

        // One attribute row: its value at the current level and at the next.
        public void Init(string attrType, double nowValue, double nextValue)
        {
            this.attrType = attrType;
            this.nowValue = nowValue;
            this.nextValue = nextValue;
        }
    }
}

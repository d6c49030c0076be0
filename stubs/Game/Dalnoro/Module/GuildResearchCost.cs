// Stand-in for the client's GuildResearchCost: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildResearchCost : MonoBehaviour
    {
        public uint costId;
        public uint costNum;

        public void Init(uint id, uint num)
        {
            costId = id;
            costNum = num;
        }
    }
}

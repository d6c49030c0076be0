// Stand-in for the client's AdvancedComponent: shows a hero's advance stage.
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// Only stores the four values ShowAdvancedByMaxLevel receives in its public fields; nothing is
    /// drawn.
    /// </summary>
    public class AdvancedComponent : MonoBehaviour
    {
        public uint unitId;
        public object advanced;
        public uint maxLevel;
        public int rank;

        public void ShowAdvancedByMaxLevel(uint unitId, object advanced, uint maxLevel, int rank)
        {
            this.unitId = unitId;
            this.advanced = advanced;
            this.maxLevel = maxLevel;
            this.rank = rank;
        }
    }
}

// Stand-in for the client's ThroneNewFightRecordGroup: holds the fields the hot-fix reads.
using UnityEngine;

namespace Dalnoro.Module
{
    public class ThroneNewFightRecordGroup : MonoBehaviour
    {
        public void InitSv()
        { }
        public object itemPrefab;
        public void Init(int p0)
        { }
    }
}

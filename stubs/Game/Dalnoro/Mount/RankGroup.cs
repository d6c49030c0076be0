// Stand-in for the client's rank badge: shows a rank, a rank range or a text.
using UnityEngine;

namespace Dalnoro.Mount
{
    public class RankGroup : MonoBehaviour
    {
        public string text = "";

        public void Init(uint rank)
        {
            text = rank.ToString();
        }

        public void InitTwo(uint start, uint end)
        {
            text = start == end ? start.ToString() : start + "-" + end;
        }

        public void InitStr(string value)
        {
            text = value;
        }
    }
}

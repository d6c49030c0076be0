/*
 * Plain holder for one character-guess activity: id, pay, liveness, last and today's subIds
 * (starting at -1), and two chosen-id lists.
 */
using System.Collections.Generic;

namespace Dalnoro.App.Activity
{
    public class ActivityCharGuessData
    {
        public uint id;
        public int pay;
        public int Liveness;  //活跃度
        public int lastSubId = -1;
        public int todaySubId = -1;
        public List<int> selfChooseId = new List<int>();
        public List<int> realChooseId = new List<int>();
    }
}

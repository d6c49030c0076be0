// Stand-in for the client's DeadlyTrainDrug: holds the fields the hot-fix reads.
using System.Collections.Generic;

namespace Dalnoro.Enums
{
    public class DeadlyTrainDrug
    {
        public static List<object> list = new List<object>();
    }
}

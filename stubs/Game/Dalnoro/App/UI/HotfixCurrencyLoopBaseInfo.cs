// Stand-in for the client's HotfixCurrencyLoopBaseInfo: the data of one cell of a HotfixCurrencyLoopScrollView.
using System.Collections.Generic;

namespace Dalnoro.App.UI
{
    public class HotfixCurrencyLoopBaseInfo
    {
        public Dictionary<string, object> hotfixExtendedDict;
        public uint uid;
        public int type;
    }
}

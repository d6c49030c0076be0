// Stand-in for the client's HotfixCurrencyLoopBaseItem: the component of a loop scroll view cell, hosting its hot-fix item class.
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.App.UI
{
    public class HotfixCurrencyLoopBaseItem : HotfixItem
    {
        public static class ItemDefined
        {
            public const byte NORMAL_LINE = 0;
            public const byte HAS_SELECTED = 1;
        }

        public int dataIndex;
        public bool isSelect;
        public HotfixCurrencyLoopBaseInfo Info;

        public HotfixCurrencyLoopBaseInfo baseInfo
        {
            get { return Info; }
        }

        internal void Init(HotfixCurrencyLoopBaseInfo data, int index)
        {
            Info = data;
            dataIndex = index;
            if (panel is IGameHotFixLoopItemInterface loop)
            {
                loop.dataIndex = index;
            }
            if (panel != null)
            {
                panel.Init((object)data);
                panel.RefreshUI();
            }
        }
    }
}

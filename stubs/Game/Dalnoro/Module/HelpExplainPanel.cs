// Stand-in for the client's HelpExplainPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: SortFunc, Init (src's patch replaces them whole); OnSelectIndexChanged (the tabs src leaves to it show the client's
// help-line and item-source lists, whose rows src neither makes nor reads).
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HelpExplainPanel : BasePanel
    {
        private TabBar _leftTabBar;
        private HelpLineList _helpLineList;
        private HelpFuncOpenList _helpFuncOpenList;
        private HelpItemGetList _helpItemGetList;

        public List<FuncOpenTipsDefinition> SortFunc(List<FuncOpenTipsDefinition> funcs)
        {
            return default;
        }

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void OnDisable()
        {
            _leftTabBar.OnSelectChanged -= OnSelectIndexChanged;
        }

        // A tab picked shows its page.
        public void OnEnable()
        {
            _leftTabBar.OnSelectChanged += OnSelectIndexChanged;
        }

        public void OnSelectIndexChanged(int index)
        {
        }
    }
}

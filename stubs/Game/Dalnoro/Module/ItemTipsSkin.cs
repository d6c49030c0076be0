// Stand-in for the client's ItemTipsSkin: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ItemTipsSkin : BaseTipsSkin
    {
        private ItemDefinition itemDef;
        private UILabel _desLabel;
        private List<BagInformationBoxInfo> _infoList;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void GetItemInfoList()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }
    }
}

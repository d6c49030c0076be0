// Stand-in for the client's HeroPathDreamSkillPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Duplicate;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPathDreamSkillPanel : BasePanel
    {
        private BattleResultInfo _duplicateResultInfo;
        private ListCache<CommonIcon> _icons;
        private List<GameObject> _selects;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnIconClick(GameObject go)
        {
        }

        public void RefreshUI()
        {
        }

        public void SetSelectIndex(int index)
        {
        }

        public override void OnClose(GameObject go = null)
        {
            base.OnClose(go);
        }

        private void OnOkButtonClick()
        {
        }
    }
}

// Stand-in for the client's HeroPathDreamSkillPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// The skill picked is sent as "heroPathDream.selectSkill" (the stand-in's own name: src names none).
// Left empty: OnIconClick (src's patch replaces it whole); RefreshUI, OnEnable, OnDisable (drawing: the skills offered).
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Duplicate;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Qingame.Sproto;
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

        private int _selectIndex = -1;

        // The skill at index is the one picked; its mark shows.
        public void SetSelectIndex(int index)
        {
            _selectIndex = index;
            for (int i = 0; i < _selects.Count; i++)
            {
                _selects[i].SetActive(i == index);
            }
        }

        public override void OnClose(GameObject go = null)
        {
            base.OnClose(go);
        }

        // Asks for the skill picked among those offered, and closes.
        private void OnOkButtonClick(GameObject go)
        {
            uint[] skills = HeroPathDreamManager.CurrSkillList;
            if (skills == null || _selectIndex < 0 || _selectIndex >= skills.Length)
            {
                return;
            }
            SocketConnection.SendAsync("heroPathDream.selectSkill", new SpTable("SkillId", skills[_selectIndex]));
            OnClose();
        }
    }
}

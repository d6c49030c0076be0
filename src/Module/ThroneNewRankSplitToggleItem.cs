/*
 * Binds one area toggle in the rank split list. Init stores the area number and writes it into
 * both the selected and normal labels. A click on the item raises ClickToggleEvent with that
 * number, and a click on its detail button opens the area detail module for it. Listener hooks are
 * added on enable and removed on disable.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module{
    public class ThroneNewRankSplitToggleItem : IGameHotFixItemInterface
    {
        public ToggleButton toggle;
        public UILabel desLabel;
        public UILabel desLabel2;
        public int idx;
        public GameObject detailbutton;
        //UI
        public override void Awake()
        {
            desLabel = transform.Find("SelectSprite/Label").GetComponent<UILabel>();
            desLabel2 = transform.Find("NormalSprite/Label").GetComponent<UILabel>();
            detailbutton = transform.Find("DetailButton").gameObject;
            toggle = transform.GetComponent<ToggleButton>();
        }

        public void Init(int i, object parm)
        {
            // idx holds the area number rather than the list position, and the panel compares it
            // with its selected area.
            idx = i;
            UIEventListener.Get(gameObject).parameter = 1;
            // Both labels get the same text, so the toggle reads the same whether it is selected
            // or not. For area 2, {0} is filled with 2.
            desLabel.text = string.Format(LangDefined.GetText("第{0}大区"), i);
            desLabel2.text = string.Format(LangDefined.GetText("第{0}大区"), i);
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(detailbutton).onClick -= OnClickDetail;
            UIEventListener.Get(gameObject).onClick -= OnClickSelf; ;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(detailbutton).onClick += OnClickDetail;
            UIEventListener.Get(gameObject).onClick += OnClickSelf; 
        }

        /// <summary>
        /// The null-conditional invoke means a click before any panel subscribes does nothing.
        /// </summary>
        public System.Action<int> ClickToggleEvent;
        void OnClickDetail(UnityEngine.GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneSpiitAreaDetailPanel, idx);
        }
        void OnClickSelf(UnityEngine.GameObject go)
        {
            ClickToggleEvent?.Invoke(idx);
        }

    }
}

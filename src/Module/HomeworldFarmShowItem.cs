/*
 * Displays one garden slot in one of three exclusive states: a faery with its name and model, a
 * lock showing the unlock level, or an add prompt. The parent group picks the state on each
 * refresh and reads unitUIPanelHandler to order this slot's model and label panels.
 */
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Faeries;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HomeworldFarmShowItem : IGameHotFixItemInterface
    {
        Transform show;
        UILabel stateLabel;
        UILabel nameLabel;

        Transform Lock;
        UILabel lvLabel;

        Transform add;

        /// <summary>
        /// Holds this slot's label panel and model panel; HomeworldFarmShowGroup re-orders them
        /// every frame.
        /// </summary>
        public UnitUIPanelHandler unitUIPanelHandler = new UnitUIPanelHandler();

        public UIFarmFaerisView modelShow;

        /// <summary>
        /// 1-based slot number assigned by the group.
        /// </summary>
        public int index;
        bool isSelf = false;

        /// <summary>
        /// The last slot data shown; it is null while the slot is locked or addable.
        /// </summary>
        HomeworldFearyShowInfo info = null;

        public override void Awake()
        {
            show = transform.Find("Show");
            stateLabel = transform.Find("Show/moveNode/UINode/stateLabel").GetComponent<UILabel>();
            nameLabel = transform.Find("Show/moveNode/UINode/nameLabel").GetComponent<UILabel>();

            modelShow = transform.Find("Show/moveNode").GetOrAddHotfixItemComponent<UIFarmFaerisView>();
            unitUIPanelHandler.uipanel = transform.Find("Show/moveNode/UINode").GetComponent<UIPanel>();
            unitUIPanelHandler.modelPanel = modelShow.gameObject.GetComponent<UIPanel>();

            Lock = transform.Find("Lock");
            lvLabel = transform.Find("Lock/lvLabel").GetComponent<UILabel>();

            add = transform.Find("Add");
        }

        /// <summary>
        /// showFaeries is true only when a different info object arrives, so refreshing with the
        /// same object passes false to the model view. Example: after ShowAdd or ShowLock has
        /// cleared info, the next Init always passes true.
        /// </summary>
        public void Init(HomeworldFearyShowInfo info, bool isSelf)
        {
            bool showFaeries = false;
            if(this.info != info)
            {
                showFaeries = true;
            }
            this.info = info;
            this.isSelf = isSelf;
            show.gameObject.SetActive(true);
            Lock.gameObject.SetActive(false);
            add.gameObject.SetActive(false);

            // A non-zero uid means an owned faery, looked up in FaeriesManager. If it is no longer
            // found, the slot falls back to the add state, which also clears info.
            if(info.uid != 0)
            {
                var def = FaeriesManager.GetFaeriesByUid(info.uid);
                if (def != null)
                {
                    nameLabel.text = def.def.name;
                    modelShow.Init(def.def.model, showFaeries);
                }
                else
                {
                    //没有了
                    //根据isSelf来显示是否可以加
                    ShowAdd(isSelf);
                }
            }
            else
            {
                // With no uid, the template id is looked up directly in FaeriesDefined.
                if(info.id != 0)
                {
                    var def = FaeriesDefined.GetInstance().GetFaeriesDef(info.id);
                    if(def != null)
                    {
                        nameLabel.text = def.name;
                        modelShow.Init(def.model,showFaeries);
                    }
                }
                else
                {
                    // When both ids are zero, the slot is empty.
                    ShowAdd(isSelf);
                }
            }
        }

        public void ShowLock(uint limit,bool isSelf)
        {
            info = null;
            this.isSelf = isSelf;
            show.gameObject.SetActive(false);
            Lock.gameObject.SetActive(true);
            add.gameObject.SetActive(false);

            // limit comes from the group; it is 0 when no level unlocks the slot.
            lvLabel.text = string.Format(LangDefined.GetText("Lv.{0}解锁"), limit);
        }

        public void ShowAdd(bool isSelf)
        {
            info = null;
            this.isSelf = isSelf;
            show.gameObject.SetActive(false);
            Lock.gameObject.SetActive(false);
            add.gameObject.SetActive(true);
        }


        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }
        public override void OnEnable()
        {
        }
        public override void OnDisable()
        {
        }
    }
}

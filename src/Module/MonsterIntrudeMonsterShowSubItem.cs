/*
 * Displays one carousel entry keyed by a role id. When MonsterIntrudeManager's self info holds a
 * monster record for that id, it renders the boss model. For the local player with no record, or
 * an empty record, it shows a find button and clears the model. The button is greyed according to
 * CanReqFind(false); a click sends ReqFind only when CanReqFind(true) passes. When the manager
 * raises OnSelfInfoGet, the local player's entry redraws itself.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.MonsterIntrude;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Sproto;
using Dalnoro.Defined;
using EquipmentDefinition = Dalnoro.Defined.EquipDefinition;
using UI = Dalnoro.App.UI.UIManager;

namespace Dalnoro.Module
{
    public class MonsterIntrudeMonsterShowSubItem : IGameHotFixItemInterface, IShowData
    {
        private UILabel label;
        private uint uid;

        private GameObject findBtn;
        private UIModelView _model;
        public ToggleButton toggle;

        public override void Awake()
        {
            toggle = transform.GetComponent<ToggleButton>();
            _model = transform.Find("_modelGo").AddComponent<UIModelView>();
            label = transform.Find("Label").GetComponent<UILabel>();
            findBtn = transform.Find("FindBtn").gameObject;
        }

        /// <summary>
        /// Stores uid first so OnFindBack can redraw the same entry; when self info is null nothing
        /// on screen changes.
        /// </summary>
        public void showData(uint  uid)
        {
            this.uid = uid;
            var selfInfo = MonsterIntrudeManager.GetSelfInfo();
            if (selfInfo != null)
            {
                var info = selfInfo.monsterInfos.Find(p=>p.roleId == this.uid);
                if (uid == UserManager.roleId)
                {
                    if (info == null || info.isEmpty)
                    {
                        findBtn.SetActive(true);
                        // The display path checks with false while the click path checks with
                        // true, so the grey state and the click guard can differ.
                        if (MonsterIntrudeManager.CanReqFind(false))
                        {
                            findBtn.GetComponent<UIWidget>().SetGray(false);
                        }
                        else
                        {
                            findBtn.GetComponent<UIWidget>().SetGray(true);
                        }

                        // Clearing the model keeps a previously shown monster from lingering once
                        // the record becomes empty.
                        _model.Clear();
                    }
                    else
                    {
                        ShowModel(info);
                        findBtn.SetActive(false);
                    }
                }

                // Any entry that has a monster record shows the model and hides the button. The
                // local player is handled only by the branch above.
                else if (info != null)
                {
                    ShowModel(info);
                    findBtn.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Maps the record's levelId to a level definition, takes that level's boss and loads its
        /// unitId and rank into the model view playing "idle".
        /// </summary>
        private void ShowModel(MonsterInfo info)
        {
            uint id = info.levelId;
            MonsterDefinition monsterDef =
                VirtualDreamLandDoorGroup.GetBoss(DuplicateDefined.GetInstance().GetLevelDefinition(1002u,id));
            
            _model.InitNew(monsterDef.unitId, monsterDef.rank, 70.0f, null, null, "idle");
            
        }

        public override void OnDestory()
        { }
        
        public override void Start()
        { 
        }
        public override void OnEnable()
        {
            UIEventListener.Get(findBtn).onClick += OnClickFind;
            // Subscribed only while enabled, so a hidden entry never reacts to self-info replies.
            MonsterIntrudeManager.OnSelfInfoGet += OnFindBack;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(findBtn).onClick -= OnClickFind;
            MonsterIntrudeManager.OnSelfInfoGet -= OnFindBack;
        }

        private void OnClickFind(GameObject go)
        {
            if (MonsterIntrudeManager.CanReqFind(true))
            {
                MonsterIntrudeManager.ReqFind();
            }
        }

        /// <summary>
        /// Only the local player's entry depends on the self-info reply, so other entries ignore
        /// it.
        /// </summary>
        private void OnFindBack()
        {
            if (uid == UserManager.roleId)
            {
                showData(uid);
            }
        }


        public void SetSelect(bool value)
        {
            toggle.selected = value;
        }
    }
}

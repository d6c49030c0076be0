/*
 * Shows the team's fight order for a fight and lets the player reorder it, view the enemy side,
 * toggle skip-fight and start. Awake wraps each grid child as a hotfix item holding its slot
 * index. Init takes a FightParam, resets to the own lineup and fills the slots from
 * VirtualDreamlandTeamManager.posList matched to FriendTeamManager members. Slot moves go through
 * the manager and redraw only the two slots involved, and OnDisable saves the order.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Fight;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Prefs;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class VirtualDreamlandTeamFormationPanel : IGameHotFixPanelInterface
    {
        private List<VirtualDreamlandTeamFormationItem> _itemList = new List<VirtualDreamlandTeamFormationItem>();
        private FightParam _param;
        private LevelDefinition _levelDef;
        private GameObject _fightButton;
        private GameObject _lookButton;
        private ToggleButton _skipFightBtn;
        private UILabel _lookLabel;
        private bool _isEnemy;
        public override void Awake()
        {
            maskClickClose = false;
            Transform t = transform.Find("ScrollView/Grid");
            for (int i = 0; i < t.childCount; i++)
            {
                // Each child gets a HotfixItem, and the item type is created only when the child
                // has none yet. Its pos is the child index that OnPosMove later reports back.
                HotfixItem hi = t.GetChild(i).AddComponent<HotfixItem>();
                if (hi.panel == null)
                {
                    hi.InitWithHotfixName(typeof(VirtualDreamlandTeamFormationItem).Name);
                }
                VirtualDreamlandTeamFormationItem item = hi.panel as VirtualDreamlandTeamFormationItem;
                item.pos = i;
                _itemList.Add(item);
            }
            _fightButton = transform.Find("FightButton").gameObject;
            _lookButton = transform.Find("LookButton").gameObject;
            _lookLabel = _lookButton.transform.Find("LookLabel").GetComponent<UILabel>();
            _skipFightBtn = transform.Find("SkipFightBtn").GetComponent<ToggleButton>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _param = obj as FightParam;
            _levelDef = _param.levelDefinition;
            _isEnemy = false;
            RefreshUI();
            FightBtnState();
        }

        /// <summary>
        /// CheckPosList runs before posList is read. Slot i shows the member whose userId is
        /// posList[i], or null when no member matches, and slots at or past posList.Count are left
        /// unchanged.
        /// </summary>
        private void RefreshUI()
        {
            VirtualDreamlandTeamManager.CheckPosList();
            List<uint> posList = VirtualDreamlandTeamManager.posList;
            List<FriendTeamMemberInfo> members = FriendTeamManager.GetMembers();
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (i < posList.Count)
                {
                    var info = members.Find((p) => { return p.userId == posList[i]; });
                    _itemList[i].Init(_isEnemy, info, _levelDef);
                }
            }
        }
        public override void OnClose(GameObject button = null)
        {

        }

        /// <summary>
        /// The skip toggle stays hidden unless the function definition exists and is visible or
        /// open. When shown, it restores the saved choice into both the toggle and
        /// _param.isSkipFight.
        /// </summary>
        private void FightBtnState()
        {
            FuncFixedId fid = _param.SkipFuncId();
            _skipFightBtn.gameObject.SetActive(false);
            var def = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)fid);
            if (def != null)
            {
                if (def.isVisible || Dalnoro.App.User.LevelOpenVerify.IsOpen(def, false))
                {
                    _skipFightBtn.gameObject.SetActive(true);
                    bool isSkip = PrefsManager.GetFightFuncSkip(_param.SkipSaveType());
                    _param.isSkipFight = isSkip;
                    _skipFightBtn.selected = isSkip;
                }
            }
        }
        public override void OnDestory()
        {

        }
        public override void OnDisable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].OnPosMove -= OnPosMove;
            }
            UIEventListener.Get(_lookButton).onClick -= OnLookClick;
            UIEventListener.Get(_fightButton).onClick -= OnFightClick;
            UIEventListener.Get(_skipFightBtn).onClick -= OnSkipBtnClick;
            // Saving here keeps any reordering made while the panel was open.
            VirtualDreamlandTeamManager.SavePosList();
        }

        public override void OnEnable()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].OnPosMove += OnPosMove;
            }
            UIEventListener.Get(_lookButton).onClick += OnLookClick;
            UIEventListener.Get(_fightButton).onClick += OnFightClick;
            UIEventListener.Get(_skipFightBtn).onClick += OnSkipBtnClick;
        }

        /// <summary>
        /// The toggle flips only when IsOpen passes, called here with true unlike in FightBtnState.
        /// Otherwise the toggle and the param are both forced off.
        /// </summary>
        private void OnSkipBtnClick(GameObject go)
        {
            FuncFixedId fid = _param.SkipFuncId();
            var def = FuncOpenTipsDefined.GetInstance().GetDefinition((uint)fid);
            if (def != null && LevelOpenVerify.IsOpen(def, true))
            {
                _skipFightBtn.selected = !_skipFightBtn.selected;
                _param.isSkipFight = _skipFightBtn.selected;
            }
            else
            {
                _param.isSkipFight = false;
                _skipFightBtn.selected = false;
            }
        }

        /// <summary>
        /// Starting the fight is left to the caller's goCallBack, which gets the same param with
        /// the skip choice in it.
        /// </summary>
        private void OnFightClick(GameObject go)
        {
            if (_param.goCallBack != null)
            {
                _param.goCallBack(_param);
            }
        }

        /// <summary>
        /// The label names the view the button switches to: while the enemy lineup shows it offers
        /// the own lineup, and the other way round.
        /// </summary>
        private void OnLookClick(GameObject go)
        {
            _isEnemy = !_isEnemy;
            if (_isEnemy)
            {
                _lookLabel.text = LangDefined.GetText("出战阵容");
            }
            else
            {
                _lookLabel.text = LangDefined.GetText("敌方阵容");
            }
            RefreshUI();
        }

        /// <summary>
        /// PosMove returns the target slot, or -1 when nothing moves. Only that slot and pos are
        /// set up again, with the enemy flag false.
        /// </summary>
        private void OnPosMove(bool isUp,int pos)
        {
            int target = VirtualDreamlandTeamManager.PosMove(isUp, pos);
            if (target != -1)
            {
                VirtualDreamlandTeamManager.CheckPosList();
                List<uint> posList = VirtualDreamlandTeamManager.posList;
                List<FriendTeamMemberInfo> members = FriendTeamManager.GetMembers();
                for (int i = 0; i < _itemList.Count; i++)
                {
                    if (i == target || i == pos)
                    {
                        if (i < posList.Count)
                        {
                            var info = members.Find((p) => { return p.userId == posList[i]; });
                            _itemList[i].Init(false, info, _levelDef);
                        }
                    }
                }
            }
        }

        public override void Start()
        {

        }
    }
}

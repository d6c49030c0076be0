/*
 * Shows one treasure box's progress toward its next selectable reward and opens a reward-selection
 * panel when clicked. Init binds the shared ActivityTreasuryInfo and a list of definitions; the
 * first definition supplies the icon, group id and per-reward need. Progress is the total step
 * minus need times the number of rewards already taken in that group, which is read from the
 * info's hashtable by group. The selection panel calls OnCallBack, which re-checks progress before
 * requesting the chosen sub id. Join and award events for the box's definition id refresh it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Dalnoro.Defined;
using Dalnoro.App.UI;

using Dalnoro.Enums;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityTreasuryBox : IGameHotFixItemInterface
    {

        private UIProgressBar _bar;
        private UILabel _stepLabel;

        /// <summary>
        /// Added to the Box child in Awake; its TweenPosition drives the bobbing shown when a
        /// reward can be taken.
        /// </summary>
        private ItemSelector _itemSelector;

        private GameObject _canGet;

        private TweenPosition _tween;
        /// <summary>
        /// Local position saved in Awake so a stopped tween can snap the box back.
        /// </summary>
        private Vector3 _tweenPos;

        private ActivityTreasuryInfo _info;
        private ActivityTreasuryDefinition _def;

        private List<ActivityTreasuryDefinition> _defList;

        private ActivityAwardSelelctInfo _selectInfo;

        public override void Awake()
        {
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _stepLabel = _bar.transform.Find("StepLabel").GetComponent<UILabel>();

            _itemSelector = transform.Find("Box").AddComponent<ItemSelector>();
            _itemSelector.Init("Box", 1);

            _tween = _itemSelector.GetComponent<TweenPosition>();
            _tweenPos = _tween.transform.localPosition;

            _canGet = transform.Find("CanGet").gameObject;
        }

        /// <summary>
        /// A null or empty list leaves _def null, which turns click, callback and RefreshUI into
        /// no-ops.
        /// </summary>
        public void Init(ActivityTreasuryInfo info, List<ActivityTreasuryDefinition> defList)
        {
            _info = info;
            _def = null;
            _defList = defList;

            if (_defList != null && defList.Count > 0)
            {
                _def = defList[0];
                RefreshUI();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {

            UIEventListener.Get(gameObject).onClick -= OnItemClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
        }

        private void OnJoinActivityEvent(uint id, uint arg2, string arg3, int? arg4)
        {
            if (_def != null && _def.id == id)
            {
                RefreshUI();
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (_def != null && _def.id == id)
            {
                RefreshUI();
            }
        }

        private void OnItemClick(GameObject go)
        {
            if (_def == null)
            {
                return;
            }

            // Rewards already taken in this group default to 0 when the group is absent from the
            // hashtable.
            int count = 0;
            if (_info.hashtable.ContainsKey(_def.group))
            {
                count = Convert.ToInt32(_info.hashtable[_def.group]);
            }

            // Example: step 250, need 100, 1 taken gives 150, which reaches the need. With 3 taken
            // it gives -50, so no reward can be chosen.
            long step = _info.info.step - count * _def.need;

            if (_selectInfo == null)
            {
                _selectInfo = new ActivityAwardSelelctInfo();
            }
            _selectInfo.callBack = OnCallBack;
            // Cleared so entries from an earlier click or list do not linger. Each definition then
            // adds its first award keyed by sub id, and definitions with no awards are left out.
            _selectInfo.table.Clear();
            for (int i = 0; i < _defList.Count; i++)
            {
                ActivityTreasuryDefinition itemDef = _defList[i];

                if (itemDef.get.list.Count > 0)
                {
                    _selectInfo.table[itemDef.subId] = itemDef.get.list[0];
                }
            }

            if (step >= _def.need)
            {
                _selectInfo.isCanGet = true;
                _selectInfo.des = string.Empty;
            }
            else
            {
                _selectInfo.isCanGet = false;
                _selectInfo.des = string.Format(LangDefined.GetText("累计进度达到{0}可选择一项奖励"), _def.need);
            }

            UIManager.ShowModule(HotfixUIModuleName.ActivityAwardSelelctPanel, _selectInfo);
        }

        void OnCallBack(uint subId)
        {
            if (_def == null)
            {
                return;
            }

            int count = 0;
            if (_info.hashtable.ContainsKey(_def.group))
            {
                count = Convert.ToInt32(_info.hashtable[_def.group]);
            }

            // The same progress test as OnItemClick, applied with the counts current when the
            // choice is made.
            if (_info.info.step - count * _def.need >= _def.need)
            {
                ActivityManager.ReqGetActivityAward(_def.id, subId);
            }
        }

        public void RefreshUI()
        {
            if (_def == null)
            {
                return;
            }
            // A non-zero definition icon selects that icon; otherwise the selector's itemNum is
            // used.
            if (_def.icon != 0)
            {
                _itemSelector.SelectItem(_def.icon);
            }
            else
            {
                _itemSelector.SelectItem(_itemSelector.itemNum);
            }

            int count = 0;
            if (_info.hashtable.ContainsKey(_def.group))
            {
                count = Convert.ToInt32(_info.hashtable[_def.group]);
            }

            // Negative progress is clamped to 0 here for display. For example, -50 shows 0/100
            // with an empty bar.
            long step = _info.info.step - count * _def.need;
            if (step < 0)
            {
                step = 0;
            }

            _bar.value = step / (float)_def.need;
            _stepLabel.text = step.ToString() + "/" + _def.need.ToString();


            // Reaching the need plays the position tween forward. Otherwise the tween is disabled
            // and the box is put back at its saved position.
            if (step >= _def.need)
            {
                _canGet.SetActive(false);
                _tween.enabled = true;
                _tween.PlayForward();

            }
            else
            {
                _canGet.SetActive(false);
                _tween.enabled = false;
                _tween.transform.localPosition = _tweenPos;
            }
        }

        public override void Start()
        {
        }
    }
}

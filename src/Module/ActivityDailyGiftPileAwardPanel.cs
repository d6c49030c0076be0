/*
 * Shows a weekly progress track with reward boxes for one daily gift pile activity. Init fetches
 * the week's data for the activity id. RefreshUI then fills boxes from the definitions whose type
 * is 2, spaces them along the bar by their realDay, and sets the bar from the activity's step. Box
 * items are created once in Awake from the container's children.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityDailyGiftPileAwardPanel : IGameHotFixItemInterface
    {
        private List<ActivityDailyGiftPileBoxItem> _boxes = new List<ActivityDailyGiftPileBoxItem>();

        private Transform _flag;
        private UIProgressBar _processBar;

        /// <summary>
        /// Number of type 2 boxes placed on the track; box positions and progress are fractions
        /// over _max - 1.
        /// </summary>
        private int _max = 1;
        private float _totalPointX;

        private ActivityInfo _info;
        private UILabel _numLabel;
        private ActivityDailyGiftPileData _data;

        public override void Awake()
        {
            _processBar = transform.Find("Container/ProcessBar").GetComponent<UIProgressBar>();
            // Full bar width in local units; box x positions are scaled against it.
            _totalPointX = _processBar.foregroundWidget.width;

            Transform boxContainer = transform.Find("Container/Boxes");
            for (int i = 0; i < boxContainer.childCount; i++)
            {
                // The children must be named Box0, Box1 and so on, up to childCount - 1.
                HotfixItem boxItem = boxContainer.Find("Box" + i).AddComponent<HotfixItem>();
                boxItem.InitWithHotfixName(typeof(ActivityDailyGiftPileBoxItem).Name);
                _boxes.Add(boxItem.panel as ActivityDailyGiftPileBoxItem);
            }
        }

        public void Init(ActivityInfo info)
        {
            _info = info;
            _data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(_info.id);
            RefreshUI();
        }

        public void RefreshUI()
        {
            _max = 0;
            if (_data != null)
            {
                List<ActivityDailyGiftPileDefinition> defList = _data.currentWeekDefList;
                int index = 0;

                for (int i = 0; i < _boxes.Count; i++)
                {
                    _boxes[i].gameObject.SetActive(false);
                }

                // The last definition is left out here; boxes fill in definition order and stop
                // once every box is used.
                for (int i = 0; i < defList.Count - 1; i++)
                {
                    if (index < _boxes.Count && defList[i].type == 2)
                    {
                        _boxes[index].gameObject.SetActive(true);
                        _boxes[index].Init(defList[i]);
                        index++;
                        _max++;
                    }
                }

                for (int i = 0; i < index; i++)
                {
                    if (i < _boxes.Count)
                    {
                        Vector2 boxPos = _boxes[i].transform.localPosition;
                        // x = width * (realDay - 1) / (_max - 1) - 30, clamped to at least -20.
                        // Example: width 600, _max 4 and realDay 3 give 600 * 2 / 3 - 30 = 370.
                        boxPos.x = _totalPointX * ((_boxes[i].def.realDay - 1) / (float)(_max - 1)) - 30;
                        if (boxPos.x < -20)
                            boxPos.x = -20;
                        _boxes[i].transform.localPosition = boxPos;
                    }
                }
                
                // The last box shows the last definition when at least one earlier definition has
                // type 2 and the type 2 boxes did not use up every box.
                for (int i = 0; i < defList.Count - 1; i++)
                {
                    if (index < _boxes.Count && defList[i].type == 2)
                    {
                        _boxes[_boxes.Count-1].gameObject.SetActive(true);
                        _boxes[_boxes.Count-1].Init(defList[defList.Count - 1]);
                        break;
                    }
                }

                _processBar.value = GetProcess();
                UpdateProcess();
            }
        }

        private float GetProcess()
        {
            // Steps 0 and 1 give an empty bar and steps at or above _max a full one; otherwise the
            // fraction is (step - 1) / (_max - 1). Example: _max 5 and step 3 give 0.5.
            if (_info.step == 0 || _info.step == 1)
                return 0;

            if (_info.step >= _max)
                return 1;

            return (_info.step - 1) / (float)(_max - 1);
        }

        private void UpdateProcess()
        {
            _processBar.value = GetProcess();
        }

        private void OnAdventureResultPanel(object obj)
        {
            // Rebuilds the whole track from the stored data, ignoring its argument.
            RefreshUI();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}

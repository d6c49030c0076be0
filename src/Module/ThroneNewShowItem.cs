/*
 * Fills one three-throne slot with the throne's name, a stage graphic chosen from how long the
 * throne has been held, and the player's skin model. Awake caches the name label and attaches an
 * ItemSelector to the "Show" child, initialised with "show" and 1. It also attaches a model view
 * to "model". Init takes everything from ThroneNewManager.curHandler and uses its match position
 * both to fetch the throne data and to look up the name.
 */
using System;
using UnityEngine;
using Dalnoro;
using Dalnoro.Hotfix;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.App.ThroneNew;

namespace Dalnoro.Module
{
    public class ThroneNewShowItem : IGameHotFixItemInterface
    {
        UIUnitResView _unitRes;
        ItemSelector _showGroup;
        UILabel _throneNameLabel;

        public override void Awake()
        {
            _throneNameLabel = transform.Find("_throneNameLabel").GetComponent<UILabel>();
            _showGroup = transform.Find("Show").AddComponent<ItemSelector>();
            _unitRes = transform.Find("model").AddComponent<UIUnitResView>();
            _showGroup.Init("show", 1);
        }

        public void Init()
        {
            uint matchPos = ThroneNewManager.curHandler._matchPos;
            ThroneData data = ThroneNewManager.curHandler.GetData((int)matchPos);

            string throneName = ThroneNewManager.curHandler.GetThroneName(matchPos);
            _throneNameLabel.text = throneName;

            DateTime now;
            // While the handler state is anything but 4, elapsed time is measured up to the
            // current server time. In state 4 it stops at the fight end time, so the stage shown
            // no longer advances.
            if (ThroneNewManager.curHandler.GetState() != 4)
            {
                now = TimeManager.GetServerLocalDateTime();
            }
            else
            {
                now = ThroneNewManager.curHandler._fightEndTime;
            }

            TimeSpan timeSpan = now - data.startTime.ToDateTime();
            // Thresholds are checked highest first, in seconds. With Throne_throneLevel[1] = 3600
            // and [2] = 7200, a hold of 5000 seconds selects index 1 and 8000 selects index 2.
            // Exactly 7200 is not greater than the threshold, so it stays at index 1.
            if (timeSpan.TotalSeconds > ThroneNewManager.curHandler.Throne_throneLevel[2])
            {
                _showGroup.SelectIndex = 2;
            }
            else if(timeSpan.TotalSeconds > ThroneNewManager.curHandler.Throne_throneLevel[1])
            {
                _showGroup.SelectIndex = 1;
            }
            else
            {
                _showGroup.SelectIndex = 0;
            }

            // The model logic matches the six-throne slot: no skin id, or no definition for it,
            // clears the view.
            uint modelId = HotfixUserManager.modelId;
            if (modelId > 0)
            {
                SkinDefinition definition = SkinDefined.GetInstance().GetDefinition(modelId);
                if (definition != null)
                {
                    _unitRes.sortingOrderOffset = 2;
                    _unitRes.Init(definition.modelId, 70);
                }
                else
                {
                    _unitRes.Clear();
                }
            }
            else
            {
                _unitRes.Clear();
            }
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

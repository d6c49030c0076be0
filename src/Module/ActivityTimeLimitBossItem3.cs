/*
 * Holds the same normal and super pair of reward rows as the loop item version, built on two
 * ActivityTimeLimitBossSubItem3 panels. The caller hands over the definition and both prize infos
 * directly, and they are shown right away. There is no dictionary lookup and no separate refresh
 * call from a list.
 */
#region using

using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

#endregion

namespace Dalnoro.Module {
    public class ActivityTimeLimitBossItem3 : Hotfix.IGameHotFixItemInterface {
        ActivityCarnivalDefinition _def;
        PilePrizeInfo _normalInfo;
        PilePrizeInfo _superInfo;

        ActivityTimeLimitBossSubItem3 _normalItem;
        ActivityTimeLimitBossSubItem3 _superItem;

        public override void Awake() {
            var tmpHotfixItem =
                gameObject.transform.Find("Item0").AddComponent<HotfixItem>();
            tmpHotfixItem.InitWithHotfixName(typeof(ActivityTimeLimitBossSubItem3).Name);
            _normalItem = tmpHotfixItem.panel as ActivityTimeLimitBossSubItem3;

            tmpHotfixItem = gameObject.transform.Find("Item1").AddComponent<HotfixItem>();
            tmpHotfixItem.InitWithHotfixName(typeof(ActivityTimeLimitBossSubItem3).Name);
            _superItem = tmpHotfixItem.panel as ActivityTimeLimitBossSubItem3;
            // Marks the second panel so it applies the privilege lock.
            _superItem.super = true;
        }

        /// <summary>
        /// Stores the three values and redraws immediately; a null info leaves its panel showing
        /// its previous content.
        /// </summary>
        public void Init(ActivityCarnivalDefinition def, PilePrizeInfo normalInfo, PilePrizeInfo superInfo) {
            _normalInfo = normalInfo;
            _superInfo = superInfo;
            _def = def;
            RefreshUI();
        }

        public override void OnDestory() { }

        public override void OnDisable() { }

        public override void OnEnable() { }

        /// <summary>
        /// Each panel is refreshed independently, so one row can update while the other stays
        /// unchanged.
        /// </summary>
        public void RefreshUI() {
            if (_normalInfo != null) {
                _normalItem.Init(_normalInfo, _def);
            }

            if (_superInfo != null) {
                _superItem.Init(_superInfo, _def);
            }
        }

        public override void Start() { }
    }
}

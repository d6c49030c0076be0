/*
 * Shows a pair of reward rows, a normal one and a super one, as one entry of a scrolling list.
 * Awake attaches a HotfixItem to the children "Item0" and "Item1" and keeps the two
 * ActivityTimeLimitBossSubItem2 panels they create, flagging the second as super. Init only copies
 * the definition and the two prize infos out of the loop data's extended dictionary. RefreshUI
 * then pushes them into the sub panels, so it shows nothing new until Init has stored them.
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
    public class ActivityTimeLimitBossItem2 : IGameHotFixLoopItemInterface {
        ActivityCarnivalDefinition _def;
        PilePrizeInfo _normalInfo;
        PilePrizeInfo _superInfo;

        ActivityTimeLimitBossSubItem2 _normalItem;
        ActivityTimeLimitBossSubItem2 _superItem;

        public override void Awake() {
            var tmpHotfixItem =
                gameObject.transform.Find("Item0").AddComponent<HotfixItem>();
            tmpHotfixItem.InitWithHotfixName(typeof(ActivityTimeLimitBossSubItem2).Name);
            _normalItem = tmpHotfixItem.panel as ActivityTimeLimitBossSubItem2;

            tmpHotfixItem = gameObject.transform.Find("Item1").AddComponent<HotfixItem>();
            tmpHotfixItem.InitWithHotfixName(typeof(ActivityTimeLimitBossSubItem2).Name);
            _superItem = tmpHotfixItem.panel as ActivityTimeLimitBossSubItem2;
            // The super flag makes the sub panel force its mask and lock on while the carnival
            // privilege for the definition is not open.
            _superItem.super = true;
        }

        public override void Init(object obj) {
            // obj must be a HotfixCurrencyLoopBaseInfo; the result of the cast is dereferenced
            // without a null check.
            var data = obj as HotfixCurrencyLoopBaseInfo;
            // Clearing first means a key missing from this data leaves that field null rather than
            // keeping the previous entry's value.
            _normalInfo = null;
            _superInfo = null;
            _def = null;
            if (data.hotfixExtendedDict != null) {
                if (data.hotfixExtendedDict.TryGetValue("def", out var def)) {
                    _def = def as ActivityCarnivalDefinition;
                }

                if (data.hotfixExtendedDict.TryGetValue("normalInfo", out var normalInfo)) {
                    _normalInfo = normalInfo as PilePrizeInfo;
                }

                if (data.hotfixExtendedDict.TryGetValue("superInfo", out var superInfo)) {
                    _superInfo = superInfo as PilePrizeInfo;
                }
            }
        }

        public override void OnDestory() { }

        public override void OnDisable() { }

        public override void OnEnable() { }

        public override void OnItemSelected(bool flag) { }

        public override void PlayStartTween(float delay, float time) { }

        public override void RefreshUI() {
            // A missing info skips its sub panel, which then keeps whatever it last displayed.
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

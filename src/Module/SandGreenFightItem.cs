/*
 * Drives one level node on the sand map: it picks which of eight backgrounds to show, floats the
 * node up and down, shows the player's model on the next level to fight, and tracks the boss
 * first-clear chest. Init reads the level definition and the day and black flags. RefreshUI then
 * redraws everything and ends with ClearAllAnim, which leaves the node in its finished, fully
 * visible state. So the ResetBefore*, ResetRoleBefore* and ResetToBlack calls must come after
 * RefreshUI, and the matching Play* calls after them. Coroutines run through Tick, and their
 * handles are kept so later calls and OnDisable can stop them.
 */
using System;
using System.Collections;
using UnityEngine;
using Qingame;
using Qingame.Utils;
using Dalnoro.App.SnowZone;
using Dalnoro.Defined;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Spine.Unity;

namespace Dalnoro.Module
{
    public class SandGreenFightItem : IGameHotFixLoopItemInterface
    {
        public UIUnitResView _unitRes;
        public TweenPosition appearTween;
        public TweenPosition floatTween;
        public GameObject bossAwardGo;
        public GameObject FightClickArea;
        public UIModelView roleModelView;
        public ItemSelector awardState;
        public UILabel nameLabel;

        /// <summary>
        /// Set in Init from the item's uid. RefreshUI, the click handlers and the award state all
        /// read its levelId and firstList.
        /// </summary>
        private SnowZoneDefinition _levelDef;

        /// <summary>
        /// Indexed by GetBg and RefreshBg: boss adds 4, night adds 2, and black adds 1, so each
        /// "Hide" entry is the black version of the "Show" entry before it.
        /// </summary>
        private Transform[] bgGroups;
        private Transform fightFlag;
        /// <summary>
        /// Handle of the running BlackToWhite coroutine, so ClearAllAnim and OnDisable can stop it
        /// and restore the black layer.
        /// </summary>
        private Coroutine _blackToWirte;
        /// <summary>
        /// Shared by the appear and disappear fades, so that starting one stops the other before
        /// both can write the skeleton colour.
        /// </summary>
        private Coroutine _roleCoroutine;
        private bool _isday;
        /// <summary>
        /// Only used by RefreshBg to choose the starting background; the fade methods pick the
        /// black and normal layers themselves.
        /// </summary>
        private bool _isBlack;
        private bool _isBoss;

        private Transform transform { get { return gameObject.transform; } }

        #region 开关模型场景

        public override void Awake()
        {
            var viewTrans = transform.Find("TweenPos2/TweenPos/TweenAlpha");
            appearTween = transform.Find("TweenPos2").GetComponent<TweenPosition>();
            floatTween = transform.Find("TweenPos2/TweenPos").GetComponent<TweenPosition>();
            nameLabel = viewTrans.Find("DebugLabel").GetComponent<UILabel>();
            bossAwardGo = viewTrans.Find("BossAward").gameObject;
            FightClickArea = viewTrans.Find("FightClickArea").gameObject;
            _unitRes = viewTrans.Find("roleModel").AddComponent<UIUnitResView>();
            fightFlag = viewTrans.Find("fightFlag");
            awardState = bossAwardGo.AddComponent<ItemSelector>();
            awardState.Init("state", 1);
            // The order of these eight finds must match the index arithmetic in GetBg, where for
            // example night boss black gives 4 + 2 + 1 = 7, BossNightHide.
            bgGroups = new Transform[8];
            bgGroups[0] = viewTrans.Find("BgGroup/DayShow");
            bgGroups[1] = viewTrans.Find("BgGroup/DayHide");
            bgGroups[2] = viewTrans.Find("BgGroup/NightShow");
            bgGroups[3] = viewTrans.Find("BgGroup/NightHide");
            bgGroups[4] = viewTrans.Find("BgGroup/BossDayShow");
            bgGroups[5] = viewTrans.Find("BgGroup/BossDayHide");
            bgGroups[6] = viewTrans.Find("BgGroup/BossNightShow");
            bgGroups[7] = viewTrans.Find("BgGroup/BossNightHide");
        }

        /// <summary>
        /// 还原到完全黑的状态
        /// </summary>
        public void ResetToBlack()
        {
            // Turns on both the normal layer and its black cover at full alpha, so BlackToWhite
            // can later fade the cover away.
            var showBg = GetBg(_isday, _isBoss, false);
            var hideBg = GetBg(_isday, _isBoss, true);
            showBg.gameObject.SetActive(true);
            hideBg.gameObject.SetActive(true);
            hideBg.GetComponent<UIWidget>().alpha = 1.0f;
        }

        /// <summary>
        /// 黑的显示隐藏 变白
        /// </summary>
        public void PlayShowBlackToWhite()
        {
            _blackToWirte = Tick.StartCoroutineInvoke(BlackToWhite());
        }

        /// <summary>
        /// Shows both layers, waits a frame, then lowers the black layer's alpha by Time.deltaTime
        /// each frame, so the fade takes about one second. At the end it puts the black layer back
        /// to alpha 1 and deactivates it, leaving only the normal layer visible and the cover ready
        /// for reuse.
        /// </summary>
        IEnumerator BlackToWhite()
        {
            var white = GetBg(_isday, _isBoss, false);
            var black = GetBg(_isday, _isBoss, true);
            white.gameObject.SetActive(true);
            black.gameObject.SetActive(true);
            var blackWidget = black.GetComponent<UIWidget>();
            yield return null;

            var t = 0.01f;
            blackWidget.alpha = 1.0f - t;

            yield return null;
            while (t < 1.0f)
            {
                t += Time.deltaTime;
                blackWidget.alpha = 1.0f - t;
                yield return null;
            }
            t = 1.0f;
            blackWidget.alpha = 0.01f;
            yield return null;
            blackWidget.alpha = 1.0f;
            white.gameObject.SetActive(true);
            black.gameObject.SetActive(false);
        }

        /// <summary>
        /// 【动画前初始化】初始化场景位置（缩放和停止）
        /// </summary>
        public void ResetBeforeApear()
        {
            appearTween.ResetToStart();
        }
        /// <summary>
        /// 播放出现的动画（位移和渐变）
        /// </summary>
        public void PlayTweenAppear()
        {
            appearTween.PlayForward();
        }
        /// <summary>
        /// 人物渐变出现（依赖与大背景的位移结束时间）
        /// </summary>
        public void PlayRoleAppear()
        {
            if (_roleCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_roleCoroutine);
            }
            // Any earlier fade is stopped first, so only one coroutine writes the Spine colour at
            // a time.
            _roleCoroutine = Tick.StartCoroutineInvoke(RoleApear());
        }

        /// <summary>
        /// 【动画前初始化】初始化人物unity的colar为完全透明
        /// </summary>
        public void ResetRoleBeforeApear()
        {
            // Reloads the model first, so the colour below is set on the unit that the fade will
            // animate.
            RefreshRole();
            if (_unitRes != null)
            {
                // Reads the private "_unit" field of UIUnitResView to reach the spawned model
                // GameObject. It stays null when RefreshRole cleared the view, and then nothing is
                // changed.
                var _unit = ClassPrivateTool.GetPrivateField(_unitRes, "_unit", null) as GameObject;
                if (_unit != null)
                {
                    var spine = (SkeletonRenderer)_unit.GetComponentInChildren<SkeletonAnimation>();
                    var col = spine.skeleton.GetColor();
                    // Starts almost transparent, which matches the value RoleDisApear ends on.
                    col.a = 0.01f;
                    spine.skeleton.SetColor(col);
                }
            }
        }

        /// <summary>
        /// Waits one frame, then raises the skeleton alpha by Time.deltaTime until it reaches 1, so
        /// the fade takes about a second. The last SetColor pins the alpha at exactly 1.
        /// </summary>
        IEnumerator RoleApear()
        {
            yield return null;

            if (_unitRes != null)
            {
                var _unit = ClassPrivateTool.GetPrivateField(_unitRes, "_unit", null) as GameObject;
                if (_unit != null)
                {
                    var spine = _unit.GetComponentInChildren<SkeletonAnimation>();
                    // UColor自带的方法还有点bug，改用这个比较稳
                    var col = spine.skeleton.GetColor();
                    var t = 0.0f;
                    while (t < 1.0f)
                    {
                        t += Time.deltaTime;
                        col.a = Mathf.Clamp01(t);
                        spine.skeleton.SetColor(col);
                        yield return null;
                    }
                    col.a = 1.0f;
                    spine.skeleton.SetColor(col);
                }
            }
        }

        /// <summary>
        /// 人物渐变消失（独立播放）
        /// </summary>
        public void PlayRoleDisappear()
        {
            if (_roleCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_roleCoroutine);
            }
            _roleCoroutine = Tick.StartCoroutineInvoke(RoleDisApear());
        }

        /// <summary>
        /// 【动画前初始化】初始化人物unity的colar为完全不透明
        /// </summary>
        public void ResetRoleBeforeDisApear()
        {
            RefreshRole();
            if (_unitRes != null)
            {
                var _unit = ClassPrivateTool.GetPrivateField(_unitRes, "_unit", null) as GameObject;
                if (_unit != null)
                {
                    var spine = (SkeletonRenderer)_unit.GetComponentInChildren<SkeletonAnimation>();
                    var col = spine.skeleton.GetColor();
                    col.a = 1f;
                    spine.skeleton.SetColor(col);
                }
            }
        }

        /// <summary>
        /// Mirror of RoleApear. The alpha falls from 1 to a floor of 0.01 over about a second and
        /// ends pinned at 0.01.
        /// </summary>
        IEnumerator RoleDisApear()
        {
            yield return null;

            if (_unitRes != null)
            {
                var _unit = ClassPrivateTool.GetPrivateField(_unitRes, "_unit", null) as GameObject;
                if (_unit != null)
                {
                    var spine = _unit.GetComponentInChildren<SkeletonAnimation>();
                    // UColor自带的方法还有点bug，改用这个比较稳
                    var col = spine.skeleton.GetColor();
                    var t = 0.0f;
                    while (t < 1.0f)
                    {
                        t += Time.deltaTime;
                        col.a = Mathf.Clamp(1f - t, 0.01f, 1f);
                        spine.skeleton.SetColor(col);
                        yield return null;
                    }
                    col.a = 0.01f;
                    spine.skeleton.SetColor(col);
                }
            }
        }

        /// <summary>
        /// Called at the end of RefreshUI. It stops running fades and puts the black cover back to
        /// alpha 1. It also jumps the appear tween to its end and makes the model fully opaque, so
        /// a redraw never leaves a half-played animation.
        /// </summary>
        private void ClearAllAnim()
        {
            if (_roleCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_roleCoroutine);
            }
            if (_blackToWirte != null)
            {
                Tick.StopCoroutineInvoke(_blackToWirte);
                _blackToWirte = null;
                // The black layer may still be mid-fade, so its alpha is restored here as well as
                // stopping the coroutine.
                var _widget = GetBg(_isday, _isBoss, true).GetComponent<UIWidget>();
                _widget.alpha = 1.0f;
            }
            appearTween.ResetToEnd();
            if (_unitRes != null)
            {
                var _unit = ClassPrivateTool.GetPrivateField(_unitRes, "_unit", null) as GameObject;
                if (_unit != null)
                {
                    var spine = (SkeletonRenderer)_unit.GetComponentInChildren<SkeletonAnimation>();
                    var col = spine.skeleton.GetColor();
                    col.a = 1f;
                    spine.skeleton.SetColor(col);
                }
            }
        }

        /// <summary>
        /// 根据随机经过时间设置漂移的初始位置和方向
        /// </summary>
        public void ResetPosTween()
        {
            // A zero duration would make phase divide by zero below.
            if (floatTween.duration == 0f)
            {
                return;
            }
            var itemInfo = SandGreenManager.GetLevelItemShowInfo(_levelDef.levelId);
            floatTween.from = new Vector3(0f, itemInfo.maxY, 0f);
            floatTween.to = new Vector3(0f, itemInfo.minY, 0f);
            floatTween.ResetToStart();
            floatTween.PlayForward();
            // Time.time plus the level's random offset, counted in tween durations, gives the
            // float phase. For example, a duration of 2 with 3 s of offset and Time.time 2 gives
            // phase 2.5: half-cycle 2 is even, so the tween plays forward from factor 0.5. A phase
            // of 3.25 is odd, so it plays in reverse from factor 0.75.
            var phase = (itemInfo.randomPastTime + Time.time) / floatTween.duration;
            var halfCycle = Mathf.FloorToInt(phase);
            if (halfCycle % 2 == 0)
            {
                floatTween.ResetToStart();
                floatTween.PlayForward();
                floatTween.tweenFactor = phase - halfCycle;
            }
            else
            {
                floatTween.ResetToEnd();
                floatTween.PlayReverse();
                floatTween.tweenFactor = 1.0f - (phase - halfCycle);
            }
        }
        #endregion

        #region 传统Item生命周期

        /// <summary>
        /// Expects a HotfixCurrencyLoopBaseInfo carrying the level uid and the "day" and "black"
        /// flags in its extended dictionary. Any other object leaves the previous state unchanged.
        /// </summary>
        public override void Init(object obj)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            if (info != null)
            {
                _levelDef = SnowZoneDefined.GetInstance().GetDef(info.uid, true);
                _isday = (bool)info.hotfixExtendedDict["day"];
                _isBlack = (bool)info.hotfixExtendedDict["black"];
                if (_levelDef != null)
                {
                    // When no definition is found, _isBoss keeps its previous value.
                    _isBoss = _levelDef.isBoss;
                }
            }
        }
        
        public override void RefreshUI()
        {
            if (_levelDef != null && _levelDef.firstList.list.Count > 0)
            {
                bossAwardGo.SetActive(true);
            }
            else
            {
                bossAwardGo.SetActive(false);
            }
            // Only the level right after the player's current sand level is fightable. It alone
            // shows the fight flag and the player's model; every other node clears its model.
            if (_levelDef.levelId == SandGreenManager.levelId + 1)
            {
                fightFlag.gameObject.SetActive(true);
                RefreshRole();
            }
            else
            {
                fightFlag.gameObject.SetActive(false);
                _unitRes.Clear();
            }
            ResetPosTween();
            nameLabel.text = _levelDef.levelId.ToString();
            RefreshBg(_isday, _isBoss, _isBlack);
            RefreshAwardState();
            ClearAllAnim();
        }

        /// <summary>
        /// Maps the three flags to a bgGroups index as boss*4 + night*2 + black. For example, day,
        /// non-boss and not black gives 0, DayShow, and night, non-boss and black gives 3,
        /// NightHide.
        /// </summary>
        private Transform GetBg(bool isDay, bool isBoss, bool isBlack)
        {
            var bossOffset = (isBoss ? 1 : 0) * 2 * 2;
            var blackOffset = (isBlack ? 1 : 0);
            var dayOffset = (isDay ? 0 : 1) * 2;
            return bgGroups[bossOffset + blackOffset + dayOffset];
        }

        private void RefreshBg(bool isDay, bool isBoss, bool isBlack)
        {
            var bossOffset = (isBoss ? 1 : 0) * 2 * 2;
            var blackOffset = (isBlack ? 1 : 0);
            var dayOffset = (isDay ? 0 : 1) * 2;
            RefreshBg(bossOffset + blackOffset + dayOffset);
        }

        /// <summary>
        /// Activates exactly one of the eight backgrounds and deactivates the rest.
        /// </summary>
        private void RefreshBg(int index)
        {
            for (int i = 0; i < bgGroups.Length; i++)
            {
                bgGroups[i].gameObject.SetActive(i == index);
            }
        }

        public void RefreshRole()
        {
            // 使用的是玩家当前的形象
            var skin = HotfixUserManager.modelId;
            // A modelId of 0 or less, or one with no skin definition, leaves the role view empty.
            if (skin > 0)
            {
                var skinDef = SkinDefined.GetInstance().GetDefinition(skin);
                if (skinDef != null)
                {
                    _unitRes.sortingOrderOffset = 2;
                    _unitRes.Init(skinDef.modelId, 70f);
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

        /// <summary>
        /// SelectIndex 0 means not reached yet, 1 means cleared but unclaimed, and 2 means claimed.
        /// For example, with the current level at 5, item 5 not yet in bossBoxGetted gets 1, and
        /// item 6 gets 0. Levels without first-clear rewards return early and their chest is hidden
        /// by RefreshUI.
        /// </summary>
        public void RefreshAwardState()
        {
            if (_levelDef.firstList.list.Count == 0)
            {
                return;
            }
            if (_levelDef.levelId <= SandGreenManager.levelId)
            {
                if (SandGreenManager.bossBoxGetted.Contains(_levelDef.levelId))
                {
                    awardState.SelectIndex = 2;
                }
                else
                {
                    awardState.SelectIndex = 1;
                }
            }
            else
            {
                awardState.SelectIndex = 0;
            }
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }
 
        public override void OnEnable()
        {
            // Every handler added here is removed in OnDisable, so a reused item never holds
            // duplicate subscriptions.
            UIEventListener.Get(FightClickArea).onClick += OnClickFight;
            UIEventListener.Get(bossAwardGo).onClick += OnClickBossAward;
            SandGreenManager.OnGetFirstAward += OnGetAward;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(FightClickArea).onClick -= OnClickFight;
            UIEventListener.Get(bossAwardGo).onClick -= OnClickBossAward;
            SandGreenManager.OnGetFirstAward -= OnGetAward;
            // A fade stopped here leaves the black layer's alpha where it was, until the next
            // RefreshUI restores it through ClearAllAnim.
            if (_blackToWirte != null)
            {
                Tick.StopCoroutineInvoke(_blackToWirte);
                _blackToWirte = null;
            }
        }

        public override void OnItemSelected(bool flag)
        {
        }

        /// <summary>
        /// 目前的做法是在PlayRoleAppear时再真正播放动画
        /// </summary>
        public override void PlayStartTween(float delay, float time)
        {
        }
        #endregion

        #region 事件

        public void OnClickFight(GameObject btn)
        {
            // The fight opens only for levels within sandMaxLevelId that are also the next level,
            // the same rule RefreshUI uses to show the fight flag.
            if (_levelDef.levelId <= SnowZoneDefined.GetInstance().sandMaxLevelId)
            {
                if (_levelDef.levelId == SandGreenManager.levelId + 1)
                {
                    var levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(10015u, _levelDef.levelId);
                    var opti = SandGreenManager.GetOpponentInfo(_levelDef.levelId);
                    // The opponent panel receives the duplicate level definition, the opponent
                    // info and the sand mode as one object array.
                    UIManager.ShowModule("SnowZoneOpponentPanel", (object)new object[] { levelDef, opti, SnowZonePanel.ModeType_Sand });
                }
            }
        }

        void OnClickBossAward(GameObject go)
        {
            // The checks run in order: already claimed shows a tip, not reached yet does nothing,
            // and only a level with rewards sends the claim request.
            if (SandGreenManager.bossBoxGetted.Contains(_levelDef.levelId))
            {
                UIManager.ShowFloatTips("奖励已领取", 1f);
                return;
            }
            if (SandGreenManager.levelId < _levelDef.levelId)
            {
                return;
            }
            if (_levelDef.firstList.list.Count > 0)
            {
                SandGreenManager.ReqGetFirst(_levelDef.levelId);
            }
        }

        /// <summary>
        /// Triggered by SandGreenManager.OnGetFirstAward. A full redraw updates the chest state,
        /// and it also resets any running animations through ClearAllAnim.
        /// </summary>
        void OnGetAward()
        {
            RefreshUI();
        }
        #endregion
    }
}

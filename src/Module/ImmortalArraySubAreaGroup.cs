/*
 * Two UI pieces live here. ImmortalSubAreaGroup shows one position of a camp: its number, a sprite
 * picked by the open parameter's type, the lowest and highest fight power of its players, and the
 * player count. It can stagger its entry tweens by index and fill its labels only after the delay.
 * ImmortalArrayPreview1Panel takes an OpenImmortalPerviewParm. In attack mode it shows the
 * player's own first mirror formation, a score percentage and a fight button. Otherwise it shows
 * the target's formation. Mirror data that is not cached is requested from
 * FightManager.formationHandler, and the panel renders it when the reply event arrives.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Util;

namespace Dalnoro.Module
{
    public class ImmortalSubAreaGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Kept so a click can pass it on to ImmortalArraySubAreaPanel, and so its type can choose
        /// the shown sprite.
        /// </summary>
        ImmortalArraySubAreaOpenParm openParm;
        public List<ImmortalArrayPlayerData> _datas;
        public GameObject clickArea;
        UITweener[] tweens;
        ItemSelector showSp;
        /// <summary>
        /// Zero-based position index. The name label shows it plus one, so index 0 reads as
        /// position 1.
        /// </summary>
        int _index;
        /// <summary>
        /// Holds -1 when no delayed refresh is pending, otherwise the handle returned by
        /// Tick.AddTimeoutInvoke.
        /// </summary>
        int delayInvoke = -1;

        UILabel _fightPowerLabel;
        UILabel _subAreaNameLabel;
        UILabel _countLabel;
        void GenAwake()
        {
            _fightPowerLabel = this.transform.Find("TweenRoot/_fightPowerLabel").GetComponent<UILabel>();
            _subAreaNameLabel = this.transform.Find("TweenRoot/_subAreaNameLabel").GetComponent<UILabel>();
            _countLabel = this.transform.Find("TweenRoot/_countLabel").GetComponent<UILabel>();
        }

        public override void Awake()
        {
            GenAwake();
            tweens = this.transform.Find("TweenRoot").GetComponents<UITweener>();
            clickArea = this.transform.Find("ClickArea").gameObject;
            // ItemSelector is added at runtime to the Show child and then switched by SelectItem
            // in RefreshPlayerInfo.
            showSp = TransformExtend.AddComponent<ItemSelector>(this.transform.Find("TweenRoot/Show"));
            showSp.Init("Sp", 1);
            delayInvoke = -1;
        }

        /// <summary>
        /// Stores the data first, so that whichever refresh runs later, now or delayed, reads the
        /// newest list, index and parameter.
        /// </summary>
        public void Refresh(List<ImmortalArrayPlayerData> datas, int index, ImmortalArraySubAreaOpenParm openParm, bool playAnim = false, bool isFirst = false)
        {
            this.openParm = openParm;
            _datas = datas;
            _index = index;
            if (playAnim)
            {
                // Staggers groups by 0.05s each after a 0.1s base. Index 0 waits 0.1s and index 3
                // waits 0.25s, so any non-negative index takes the timed path below.
                float delay = index * 0.05f + 0.1f;
                foreach (UITweener tween in tweens)
                {
                    tween.delay = delay;
                    if (isFirst)
                    {
                        tween.ResetToStart();
                    }
                    else
                    {
                        tween.ResetToEnd();
                    }
                    // The factor is forced to 0 after either reset, so each tween plays forward
                    // from its beginning once its delay passes.
                    tween.tweenFactor = 0f;
                    tween.PlayForward();
                }
                // Drops any delayed refresh still queued from an earlier call, so repeated calls
                // leave only one pending refresh.
                Tick.RemoveTimeoutInvoke(DelayRefresh);
                if (delay > 0f)
                {
                    delayInvoke = Tick.AddTimeoutInvoke(DelayRefresh, delay);
                }
                else
                {
                    RefreshPlayerInfo();
                }
            }
            else if (delayInvoke < 0)
            {
                RefreshPlayerInfo();
            }
        }

        void DelayRefresh()
        {
            // Cleared before refreshing so the next non-animated Refresh updates immediately
            // again.
            delayInvoke = -1;
            RefreshPlayerInfo();
        }

        /// <summary>
        /// Scans every player for the lowest and highest fightPower. For powers 500, 1200 and 800
        /// the label reads the formatted "500--1200" and the count reads 3. Because max starts at
        /// 0, powers that are all zero or below leave max at 0.
        /// </summary>
        void RefreshPlayerInfo()
        {
            long maxPower = 0;
            long minPower = long.MaxValue;
            _subAreaNameLabel.text = string.Format(LangDefined.GetText("阵地{0}"), _index + 1);
            // Reads openParm.type, so Refresh must have supplied a parameter before this runs.
            showSp.SelectItem(openParm.type);
            if (_datas != null && _datas.Count > 0)
            {
                for (int i = 0; i < _datas.Count; i++)
                {
                    if (_datas[i].fightPower > maxPower)
                    {
                        maxPower = _datas[i].fightPower;
                    }
                    if (_datas[i].fightPower < minPower)
                    {
                        minPower = _datas[i].fightPower;
                    }
                }
                _fightPowerLabel.text = string.Format("{0}--{1}", TextUtil.ShowGetNum(minPower), TextUtil.ShowGetNum(maxPower));
                _countLabel.text = string.Format("人数:{0}", _datas.Count);
            }
            else
            {
                _fightPowerLabel.text = "--";
                _countLabel.text = string.Format("人数:{0}", 0);
            }
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            // OnDisable undoes both subscriptions, so the handlers are active only while the group
            // is enabled.
            ImmortalArrayManager.OnReqEnterFight += OnEnterFight;
            UIEventListener.Get(clickArea).onClick += OnClickArea;
        }

        public override void OnDisable()
        {
            ImmortalArrayManager.OnReqEnterFight -= OnEnterFight;
            UIEventListener.Get(clickArea).onClick -= OnClickArea;
            // Cancels a pending delayed refresh so it cannot fire while the group is hidden.
            // Resetting the marker lets the next plain Refresh draw at once.
            Tick.RemoveTimeoutInvoke(DelayRefresh);
            delayInvoke = -1;
        }

        /// <summary>
        /// The detail panel opens only for a position that has players. An empty one shows a
        /// floating tip for 1 second.
        /// </summary>
        void OnClickArea(GameObject go)
        {
            if (_datas != null && _datas.Count > 0)
            {
                UIManager.ShowModule(typeof(ImmortalArraySubAreaPanel).Name, openParm);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("该阵地是空的"), 1f);
            }
        }

        /// <summary>
        /// Redraws the labels when a fight is requested against a role listed in this position. The
        /// redraw reads the same _datas list.
        /// </summary>
        void OnEnterFight(uint roleId, bool isSkip)
        {
            if (_datas != null && _datas.Count > 0)
            {
                for (int i = 0; i < _datas.Count; i++)
                {
                    if (roleId == _datas[i].roleId)
                    {
                        RefreshPlayerInfo();
                    }
                }
            }
        }
    }

    /// <summary>
    /// isAttack selects own-formation attack mode with a fight button rather than view-only mode.
    /// isBoss hides the score percentage.
    /// </summary>
    public class OpenImmortalPerviewParm
    {
        public ImmortalArrayPlayerData playerData;
        public bool isAttack;
        public bool isBoss;
    }

    class ImmortalArrayPreview1Panel : IGameHotFixPanelInterface
    {

        public OpenImmortalPerviewParm parm;

        UIScrollView _bottomSv;
        UIGrid _scrollViewGrid;
        GameObject _formationBtn;
        UILabel _fightPowerLabel;
        GameObject _fightBtn;

        /// <summary>
        /// The single formation item under Grid/Item0. Both modes render into it.
        /// </summary>
        public ImmortalArrayFormationItem item;

        public UILabel titleLabel;
        void GenAwake()
        {
            _bottomSv = this.transform.Find("Bottom/Scroll View").GetComponent<UIScrollView>();
            _scrollViewGrid = this.transform.Find("Bottom/Scroll View/Grid").GetComponent<UIGrid>();
            _formationBtn = this.transform.Find("_formationBtn").gameObject;
            _fightPowerLabel = this.transform.Find("_fightPowerLabel").GetComponent<UILabel>();
            _fightBtn = this.transform.Find("_fightBtn").gameObject;
        }

        public override void Awake()
        {
            maskClickClose = false;
            GenAwake();
            item = HotfixUIUtil.AddHotfixItemComponent<ImmortalArrayFormationItem>(this.transform.Find("Bottom/Scroll View/Grid/Item0"));
            titleLabel = this.transform.Find("Bottom/Label").GetComponent<UILabel>();
        }

        /// <summary>
        /// obj must be an OpenImmortalPerviewParm. With any other value the `as` cast yields null
        /// and reading parm.isAttack throws.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            parm = obj as OpenImmortalPerviewParm;

            if(parm.isAttack)
            {
                titleLabel.text = LangDefined.GetText("进攻阵容");
                RefreshSelfFortmaion();

                RefreshFightScore();

                // The formation button stays hidden in both modes, so OnClickFormationBtn is
                // reachable only if something else activates it.
                _formationBtn.gameObject.SetActive(false);
                _fightBtn.gameObject.SetActive(true);
            }
            else
            {
                titleLabel.text = LangDefined.GetText("查看阵容");

                _formationBtn.gameObject.SetActive(false);
                _fightBtn.gameObject.SetActive(false);
                RefreshFormation();
            }
        }

        /// <summary>
        /// Boss targets get no score. Otherwise own power comes from the first own mirror. While
        /// that mirror is not cached the power is 0 and "---" is shown, until OnMirrorInfoBack
        /// calls this again.
        /// </summary>
        public void RefreshFightScore()
        {
            if (parm.isBoss)
            {
                _fightPowerLabel.gameObject.SetActive(false);
                return;
            }
            else
            {
                _fightPowerLabel.gameObject.SetActive(true);

                long fp = 0;
                FightMirrorInfo info = ImmortalArrayManager.data.GetMirrorData(ImmortalArrayManager.data.mirror[0]);
                if (info != null)
                {
                    fp = ImmortalArrayUtil.GetFightPower(info);
                }

                if (fp != 0)
                {
                    int selfType = parm.playerData.type;
                    int camp = ImmortalArrayManager.GetCamp(true);
                    int enemyCamp = ImmortalArrayManager.GetCamp(false);
                    var dataSelf = ImmortalArrayManager.GetCampAllMemberData(camp, selfType);
                    var dataEnemy = ImmortalArrayManager.GetCampAllMemberData(enemyCamp, selfType);
                    // The manager turns own power, the target's power and the totals and counts of
                    // both camps for the target's type into a percentage. ToString("0") rounds it
                    // to a whole number, so 37.6 shows as "38%".
                    double ret = ImmortalArrayManager.GetAttackSelfScorePercent(fp, parm.playerData.fightPower, dataSelf.allPower, dataSelf.allCount, dataEnemy.allPower, dataEnemy.allCount);
                    _fightPowerLabel.text = ret.ToString("0") + "%";
                }
                else
                {
                    _fightPowerLabel.text = "---";
                }
            }
        }

        /// <summary>
        /// Only the score label is handled in offline test mode. Robots and players without mirror
        /// ids also leave the item untouched.
        /// </summary>
        void RefreshFormation()
        {
            _fightPowerLabel.gameObject.SetActive(false);

            if (ImmortalArrayManager.OfflineTest)
            {
               
                return;
            }

            if (!ProjectSetting.IsRobot(this.parm.playerData.roleId) && this.parm.playerData.mirrorId != null)
            {        
                // A cached mirror is drawn at once. Otherwise a placeholder is shown and the
                // mirror is requested, and the reply arrives through OnMirrorInfoBack.
                FightMirrorInfo info = parm.playerData.GetMirrorData(this.parm.playerData.mirrorId[0]);
                if (info != null)
                {
                    item.Refresh(info);
                }
                else
                {
                    item.ShowAsUnknow();
                    FightManager.formationHandler.RequestFormationMirror(new List<uint>() { this.parm.playerData.mirrorId[0] });
                }
            }
        }

        /// <summary>
        /// Same cache-or-request flow as RefreshFormation, but for the player's own first mirror in
        /// ImmortalArrayManager.data.
        /// </summary>
        void RefreshSelfFortmaion()
        {

            uint mirrorId = ImmortalArrayManager.data.mirror[0];
            FightMirrorInfo info = ImmortalArrayManager.data.GetMirrorData(mirrorId);
            if (info != null)
            {
                item.Refresh(info);
            }
            else
            {
                item.ShowAsUnknow();
                FightManager.formationHandler.RequestFormationMirror(new List<uint>() { mirrorId });
            }

           
        }



        public override void OnClose(GameObject button = null)
        {

        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_formationBtn).onClick += OnClickFormationBtn;
            UIEventListener.Get(_fightBtn).onClick += OnClickFightBtn;

            // Mirror replies are handled only while the panel is enabled. A reply that arrives
            // while it is disabled is not applied here.
            FightManager.formationHandler.OnRequestFormationMirror += OnMirrorInfoBack;
            ImmortalArrayManager.OnReqSaveFormation += OnSaveSelfFormation;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_formationBtn).onClick -= OnClickFormationBtn;
            UIEventListener.Get(_fightBtn).onClick -= OnClickFightBtn;


            FightManager.formationHandler.OnRequestFormationMirror -= OnMirrorInfoBack;
            ImmortalArrayManager.OnReqSaveFormation -= OnSaveSelfFormation;
        }

        /// <summary>
        /// Saving changes the player's own formation, which only attack mode displays.
        /// </summary>
        void OnSaveSelfFormation()
        {
            if(parm.isAttack)
            {
                RefreshSelfFortmaion();
                RefreshFightScore();
            } 
        }

        /// <summary>
        /// This receives every formation mirror reply while enabled, so it matches by mirror id
        /// before drawing. Matches are added to the relevant mirrorData cache so later
        /// GetMirrorData calls find them.
        /// </summary>
        void OnMirrorInfoBack(List<FightMirrorInfo> obj)
        {
            if (parm.isAttack)
            {
                // Attack mode checks only the first returned mirror. The score is refreshed even
                // when that mirror does not match.
                FightMirrorInfo info = obj[0];
                if (info.mirrorId == ImmortalArrayManager.data.mirror[0])
                {
                    ImmortalArrayManager.data.mirrorData.Add(info);
                    item.Refresh(info);
                }
                RefreshFightScore();
            }
            else
            {
                // View mode scans all returned mirrors for the target's first mirror id.
                for (int i = 0; i < obj.Count; i++)
                {
                    FightMirrorInfo info = obj[i];
                    if (info.mirrorId == parm.playerData.mirrorId[0])
                    {
                        parm.playerData.mirrorData.Add(info);
                        item.Refresh(info);
                    }
                }
            }
        }

        #region 事件监听


        /// <summary>
        /// Opens the fight settings panel in save mode for fight way 114. After the settings are
        /// confirmed, the callback redraws the own formation and the score.
        /// </summary>
        void OnClickFormationBtn(GameObject go)
        {
            SceneFightDefinition sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            FightParam fightParam = new FightParam();
            fightParam.fightWayType = 114;
            fightParam.isSaveMode = true;
            fightParam.isSkipFight = App.Prefs.PrefsManager.GetFightFuncSkip(114);
            fightParam.sceneDef = sceneDef;
            fightParam.goCallBack = (FightParam f) =>
            {
              
                RefreshSelfFortmaion();
                RefreshFightScore();
            };
            UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        /// <summary>
        /// Nothing happens when CheckFightTime(true) fails.
        /// </summary>
        void OnClickFightBtn(GameObject go)
        {
            if(!ImmortalArrayManager.CheckFightTime(true))
            {
                return;
            }

            // Saves the formation stored under way 110 as way 114. Only after that save completes
            // is tempFightParam set and entry into the fight against the target requested with the
            // own mirrors.
            ImmortalArrayManager.ReqSaveFormation(new int[] { 114 }, FightManager.formationHandler.GetFormation(110), () =>
            {
                SceneFightDefinition sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                FightManager.tempFightParam = new FightParam();
                FightManager.tempFightParam.fightWayType = 114;
                FightManager.tempFightParam.isSaveMode = true;
                FightManager.tempFightParam.isSkipFight = App.Prefs.PrefsManager.GetFightFuncSkip(114);
                FightManager.tempFightParam.sceneDef = sceneDef;

                bool isSkip;
                if (parm.isBoss)
                {
                    isSkip = App.Prefs.PrefsManager.GetFightFuncSkip(114);
                    ImmortalArrayManager.ReqEnterFight(114, ImmortalArrayManager.data.mirror, parm.playerData,isSkip);
                }
                else
                {
                    isSkip = App.Prefs.PrefsManager.GetFightFuncSkip(114);
                    ImmortalArrayManager.ReqEnterFight(114, ImmortalArrayManager.data.mirror, parm.playerData,isSkip);
                }
            });
        }
        #endregion
    }

}

/*
 * Drives one row of a repeatable gacha activity: it shows the row's description, how many rolls
 * remain, and the best hero from the first saved result, and it lets the player roll, view saved
 * results or claim the reward. Init stores the sub-info and definition, reopens any unclaimed last
 * roll in the result panel, then refreshes the hero card and the buttons. Roll clicks go through
 * ToGacha. When an unhandled result exists, ToGacha first sends a give-up request and only rolls
 * after the matching give-up event arrives. Handler events are filtered by id and subId and re-run
 * the refresh methods. Listeners are attached in OnEnable and detached in OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Gacha;
using Dalnoro.App.Loader;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityCrazyGachaItem : IGameHotFixItemInterface
    {
        private HeroCard _card = null;
        private GameObject _noSave = null;
        UILabel _desLabel = null;
        UIGrid _grid = null;
        UIWidget _getButton = null;
        GameObject _gachaButton = null;
        GameObject _lookButton = null;
        UILabel _timesLabel = null;
        ActivityCrazyGachaDefinition _def = null;
        /// <summary>
        /// Per-player progress for this sub-activity. RefreshInfo can replace it while _def stays
        /// the same.
        /// </summary>
        ActivityCrazyGachaSubInfo _info = null;
        /// <summary>
        /// Created once and reused by every ShowGacha call to carry passHotData to the result
        /// panel.
        /// </summary>
        GachaDefinition _showDef = null;
        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            _getButton = _grid.transform.Find("GetButton").GetComponent<UIWidget>();
            _gachaButton = _grid.transform.Find("GachaButton").gameObject;
            _lookButton = transform.Find("LookButton").gameObject;
            _timesLabel = transform.Find("TimesLabel").GetComponent<UILabel>();
            _noSave = transform.Find("NoSave").gameObject;
        }
        /// <summary>
        /// Acts only after Init has set both fields, and only when the incoming info belongs to
        /// this row's activity id. It then swaps in the sub-info with the same subId. Nothing is
        /// redrawn here; later handlers read the new object.
        /// </summary>
        public void RefreshInfo(ActivityCrazyGachaInfo gachaInfo)
        {
            if (_info != null && _def != null)
            {
                if (gachaInfo.id == _def.id)
                {
                    _info = gachaInfo.GetSubInfo(_def.subId);
                }
            }
        }
        public void Init(ActivityCrazyGachaSubInfo info, ActivityCrazyGachaDefinition def)
        {
            _info = info;
            _def = def;
            _desLabel.text = _def.des;
            // A pending last roll whose reward is not yet claimed is reopened at once, with
            // animation skipped (directShow true).
            if(_info.lastList.Count>0 && !HotfixActivityManager.activityCrazyGachaHandler.IsGeted(_def))
            {
                ShowGacha(_info.lastList,true);
            }
            RefreshHero();
            RefreshButton();
        }
        private void RefreshButton()
        {
            // Shows rolls remaining over the total: with _def.times 10 and _info.times 3 the label
            // reads 7/10.
            _timesLabel.text = string.Format(LangDefined.GetText("召唤次数:{0}/{1}"),_def.times-_info.times,_def.times);
            // The roll button is hidden once every roll is used or the reward has been claimed.
            _gachaButton.SetActive(_info.times<_def.times && !HotfixActivityManager.activityCrazyGachaHandler.IsGeted(_def) );
            // The claim button appears only after at least one result is saved. It stays visible
            // but greyed when IsCanGet, called with false, says the reward can't be claimed.
            if(_info.saveDict.Count>0)
            {
                _getButton.gameObject.SetActive(true);
                bool canGet = HotfixActivityManager.activityCrazyGachaHandler.IsCanGet(_info,_def,false);
                _getButton.SetGray(!canGet);
            }
            else
            {
                _getButton.gameObject.SetActive(false);
            }
            // Button visibility may have changed, so the grid lays itself out again.
            _grid.Reposition();
        }
        /// <summary>
        /// Picks the hero to display from saved slot 0 only, skipping entries without hero info.
        /// </summary>
        private void RefreshHero()
        {
            HeroInfo heroInfo = null;
            if(_info.saveDict.Count>0)
            {
                List<ActivityCrazyGachaHeroInfo> list = _info.saveDict[0];
                for(int i=0;i<list.Count;i++)
                {
                    ActivityCrazyGachaHeroInfo hero = list[i];
                    if(hero.info!=null && hero.info.heroInfo!=null)
                    {
                        if(heroInfo == null)
                        {
                            heroInfo = hero.info.heroInfo;
                        }
                        else
                        {
                            // A candidate replaces the current pick if its rank is higher,
                            // otherwise if its quality is higher, otherwise if quality ties and
                            // its unitId is higher. A lower rank does not block a quality win:
                            // current rank 3, quality 2 against candidate rank 1, quality 4 picks
                            // the candidate, so the result depends on list order.
                            if(heroInfo.rank<hero.info.heroInfo.rank)
                            {
                                heroInfo = hero.info.heroInfo;
                            }    
                            else if(heroInfo.definition.quality<hero.info.heroInfo.definition.quality)
                            {
                                heroInfo = hero.info.heroInfo;
                            }
                            else if(heroInfo.definition.quality == hero.info.heroInfo.definition.quality && heroInfo.unitId<hero.info.heroInfo.unitId)
                            {
                                heroInfo = hero.info.heroInfo;
                            }
                            
                        }
                    }
                }
            }
            if(heroInfo!=null)
            {
                _noSave.SetActive(false);
                if(_card == null)
                {
                    // The HeroCard component is added on first use and reused afterwards.
                    _card  = AssetManager.AddUIComponent<HeroCard>(transform.Find("HeroCard").gameObject); 
                }
                _card.gameObject.SetActive(true);
                _card.Init(heroInfo);
                bool isGeted = HotfixActivityManager.activityCrazyGachaHandler.IsGeted(_def);
                // The card's selected state marks a claimed reward.
                _card.isSelect = isGeted;
            }
            else
            {
                // With no saved hero the placeholder shows, and any existing card is cleared and
                // hidden.
                _noSave.SetActive(true);
                if(_card!=null)
                {
                    _card.Clear();
                    _card.gameObject.SetActive(false);
                }
            }
        }
        public override  void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_getButton.gameObject).onClick -= OnGetClick;
            UIEventListener.Get(_gachaButton).onClick -= OnGachaClick;
            UIEventListener.Get(_lookButton).onClick -= OnLookClick;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaBack-=OnGachaBack;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaSave -= OnGachaSave;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGiveUp -= OnGachaGiveUp;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGetAward -= OnGachaGetAward;
        }
        /// <summary>
        /// OnGachaGiveUp is not attached here; ToGacha attaches it only while a give-up request is
        /// pending.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_getButton.gameObject).onClick += OnGetClick;
            UIEventListener.Get(_gachaButton).onClick += OnGachaClick;
            UIEventListener.Get(_lookButton).onClick += OnLookClick;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaBack+=OnGachaBack;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaSave += OnGachaSave;
            HotfixActivityManager.activityCrazyGachaHandler.OnGachaGetAward += OnGachaGetAward;
        }

        /// <summary>
        /// Handler events reach every row, so each row reacts only to its own id and subId.
        /// </summary>
        private void OnGachaGetAward(uint id, uint subId)
        {
            if(_def!=null && _def.id == id && _def.subId == subId)
            {
                RefreshButton();
                RefreshHero();
            }
        }

        private void OnGachaSave(uint id, uint subId)
        {
            if(_def!=null &&_def.id == id && _def.subId == subId)
            {
                RefreshButton();
                RefreshHero();
            }
        }

        private void OnLookClick(GameObject go)
        {
            // Without a saved result, a float tip is shown instead of the panel.
            if(_info.saveDict.Count<=0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未保存过召唤结果,无法查看"),1);
                return;
            }
            List<ActivityCrazyGachaHeroInfo> list = _info.saveDict[0];
            // Only saved slot 0 is passed to the save panel.
            UIManager.ShowModule(HotfixUIModuleName.ActivityCrazyGachaSavePanel,list);
        }

        /// <summary>
        /// After a roll response, the new last result is shown with animation unless the player
        /// turned it off in prefs.
        /// </summary>
        private void OnGachaBack(uint id, uint subId)
        {
            if(_def!=null && _def.id == id && _def.subId == subId)
            {
                ShowGacha(_info.lastList,false);
                RefreshButton();
            }
           
        }
        /// <summary>
        /// Opens GachaResultPanel with the results, _showDef carrying this row's id and subId as
        /// strings, and callbacks for the one-roll and ten-roll buttons.
        /// </summary>
        private void ShowGacha(List<ActivityCrazyGachaHeroInfo> list,bool directShow=false)
        {
            if(_showDef==null)
            {
                _showDef = new GachaDefinition();
            }
            // Cleared on each call so that only these two keys reach the panel.
            _showDef.passHotData.Clear();
            _showDef.passHotData["saveId"] = _def.id.ToString();
            _showDef.passHotData["saveSubid"] = _def.subId.ToString();
            // Skip-click is on when gacha animation is disabled in prefs or directShow is
            // requested. The egg effect is off in both branches.
            if(PrefsManager.enabledGachaPerformAnim == false || directShow==true)
            {
                GachaManager.isSkipClick = true;
                GachaManager.needResultShowEggEffect = false;
            }
            else
            {
                GachaManager.isSkipClick = false;
                GachaManager.needResultShowEggEffect = false;
            }
            // The one-roll callback does nothing. The ten-roll callback rolls again through
            // ToGacha.
            Action oneClickEvent = new Action(() =>
            {
                OneClickEvent();
            });
            Action tenClickEvent = new Action(() =>
            {
                TenClickEvent();
            });
            List<GachaResultItemInfo> gachaResult = new List<GachaResultItemInfo>();
            for(int i=0;i<list.Count;i++)
            {
                GachaResultItemInfo info = list[i].info;
                gachaResult.Add(info);
            }
            UIManager.ShowModule("GachaResultPanel",new object[]{gachaResult,_showDef,oneClickEvent,tenClickEvent});
        }

        /// <summary>
        /// Clicks are ignored after the reward is claimed. An unhandled last result has to be dealt
        /// with first: the alert's callback reopens that result instead of rolling.
        /// </summary>
        private void OnGachaClick(GameObject go)
        {
            if(HotfixActivityManager.activityCrazyGachaHandler.IsGeted(_def)==true)
            {
                return;
            }
            if(_info.lastList.Count>0)
            {
                UIManager.ShowAlert("DefaultAlertPanel",LangDefined.GetText("您上次召唤的结果未处理,先处理后再召唤"),(q)=>{
                    ShowGacha(_info.lastList,true);
                });
            }
            else
            {
                TenClickEvent();
            }
        }
        private void TenClickEvent()
        {
            ToGacha();
        }

        /// <summary>
        /// With flag true, a pending last result is given up first. OnGachaGiveUp then calls
        /// ToGacha(false), which rolls directly, so the give-up is sent only once.
        /// </summary>
        private void ToGacha(bool flag=true)
        {
            // A closed activity or a used-up roll count stops with a float tip before any request
            // is sent.
            ActivityOpenState state = ActivityManager.GetActivityOpenState(_def.id);
            if(state!=ActivityOpenState.Opening)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"),1);
                return;
            }
            if(_info.times>=_def.times)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("召唤次数已达上限"),1);
                return;
            }
            if(_info.lastList.Count>0 && flag == true)
            {
                // Removing before adding leaves exactly one subscription even after repeated
                // calls. tempDef records which row started the give-up, so other rows ignore the
                // event.
                HotfixActivityManager.activityCrazyGachaHandler.OnGachaGiveUp-=OnGachaGiveUp;
                HotfixActivityManager.activityCrazyGachaHandler.OnGachaGiveUp+=OnGachaGiveUp;
                HotfixActivityManager.activityCrazyGachaHandler.tempDef = _def;
                ActivityManager.ReqJoinActivity(_def.id, _def.subId, ActivityCrazyGachaHandler.GiveUp);
            }
            else
            {
                ActivityManager.ReqJoinActivity(_def.id, _def.subId, ActivityCrazyGachaHandler.Gacha);
            }
            
        }
        private void OnGachaGiveUp(uint id, uint subId)
        {
            // Acts only for the row whose definition matches both the event and tempDef. It then
            // detaches itself, clears tempDef and sends the actual roll.
            if (HotfixActivityManager.activityCrazyGachaHandler.tempDef != null && _def != null && id == _def.id && _def.subId == subId && id == HotfixActivityManager.activityCrazyGachaHandler.tempDef.id && subId == HotfixActivityManager.activityCrazyGachaHandler.tempDef.subId)
            {
                HotfixActivityManager.activityCrazyGachaHandler.OnGachaGiveUp -= OnGachaGiveUp;
                HotfixActivityManager.activityCrazyGachaHandler.tempDef = null;
                ToGacha(false);
            }
        }
        private void OneClickEvent()
        {
        }
        private void OnGetClick(GameObject go)
        {
            // When VerifyHeroCount(10, true) fails, nothing else runs.
            if(HeroManager.VerifyHeroCount(10, true)==false)
            {
                return;
            }
            if(HotfixActivityManager.activityCrazyGachaHandler.IsCanGet(_info,_def,true)==true)
            {
                // If unused rolls remain, the player must confirm before the GetAward request is
                // sent; otherwise the request goes out directly.
                if(_info.times <_def.times)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel",LangDefined.GetText("您还有召唤次数未使用,是否领取奖励"),(q)=>{
                        ActivityManager.ReqJoinActivity(_def.id, _def.subId, ActivityCrazyGachaHandler.GetAward,null,true);
                    });
                }
                else
                {
                    ActivityManager.ReqJoinActivity(_def.id, _def.subId, ActivityCrazyGachaHandler.GetAward,null,true);
                }
                
            }
        }
        public override void Start()
        {
        }
    }
}

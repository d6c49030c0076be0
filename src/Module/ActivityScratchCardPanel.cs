/*
 * Drives a single-draw scratch-card panel with a draw button that spends the configured cost item,
 * a row of hero icons picked at random from the drawn sub-definition, and a GuaGuaLeTestGroup
 * scratch area. A draw goes through ActivityManager.ReqJoinActivity. OnJoinActivityCallback then
 * locks further draws, resets the scratch area and shows heroes for the first returned sub id. The
 * lock isLastHaveGet is released when the scratch area reports it is finished in manual mode, or
 * at the end of the PlayEffect coroutine when isAuto is set. The chosen hero ids are saved as a
 * comma-separated string so that ShowLastHero can restore them on the next Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hotfix.src.ScriptAssets.Defined;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using proto;
using Random = UnityEngine.Random;

namespace Dalnoro.Module
{
    public class ActivityScratchCardPanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// When true, a draw plays the reveal effect by coroutine and scratch completion is
        /// ignored.
        /// </summary>
        public bool isAuto;
        /// <summary>
        /// Icons are built once, from the children of HeroIcons, and are index-aligned with those
        /// children.
        /// </summary>
        private ListCache<CommonIcon> heroIcons;
        
        GameObject btnDarw;

        GameObject btnDetial;

        GuaGuaLeTestGroup guaguaLeTestGroup;

        private UILabel _timeLabel;

        private UILabel resourceLabel;

        private IconLoad resourceIcon;
        private IconLoad costIcon;

        private UILabel costLabel;

        private Coroutine _effectCorotine;

        /// <summary>
        /// Unit definition ids copied from the drawn sub-definition, one for each hero icon slot.
        /// </summary>
        private List<uint> raceType= new List<uint>();

        /// <summary>
        /// Hero ids chosen by ShowHero, index-aligned with heroIcons after the shuffle.
        /// </summary>
        List<uint> heads = new List<uint>();

        private uint _costId;

        private uint _cost;

        private GameObject _effectAnimator;

        private GameObject _guaGameObjectStart;

        private string timeDes;

        private GameObject red;

        private bool initIcon;

        /// <summary>
        /// False from a join callback for this activity until the card is scratched or the auto
        /// effect ends; OnClickDraw refuses to draw while it is false.
        /// </summary>
        private bool isLastHaveGet;
        
        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            // Attaches a HotfixItem and initialises it by the group's type name to obtain the
            // GuaGuaLeTestGroup instance.
            HotfixItem view = transform.Find("GuaGuaGroup").AddComponent<HotfixItem>();
            view.InitWithHotfixName(typeof(GuaGuaLeTestGroup).Name);
            guaguaLeTestGroup = view.panel as GuaGuaLeTestGroup;
            btnDarw = transform.Find("darwButton").gameObject;
            btnDetial = transform.Find("detialButton").gameObject;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            resourceLabel = transform.Find("Resource/numLabel").GetComponent<UILabel>();
            resourceIcon = transform.Find("Resource/Icon").AddComponent<IconLoad>();
            costLabel = transform.Find("darwButton/costLabel").GetComponent<UILabel>();
            costIcon = transform.Find("darwButton/costIcon").AddComponent<IconLoad>();
            _effectAnimator = transform.Find("GuaGuaGroup/Effect").gameObject;
            _guaGameObjectStart = transform.Find("GuaGuaGroup/GuaSprite").gameObject;
            red = transform.Find("darwButton/Red").gameObject;
        }

        public override void Init(ActivityInfo info)
        {
            // Reset to true so that a panel reopened in the middle of a scratch can draw again.
            isLastHaveGet = true;
            // The initIcon flag ensures the icon cache is filled only on the first Init.
            if (!initIcon)
            {
                heroIcons = new ListCache<CommonIcon>(null);
                Transform icons = transform.Find("HeroIcons");
                for (int i = 0; i < icons.childCount; i++)
                {
                    Transform t = icons.GetChild(i);
                    var icon = GameObjectPoolManager.iconCache.AddComponent(t.gameObject);
                    heroIcons.Add(icon);
                }

                initIcon = true;
            }
            
            // The cost display and the saved heroes are set up only for a scratchCardGroup
            // activity.
            if (info.definition.type == HotfixActivityType.scratchCardGroup)
            {
                ActivityScratchCardDefinition definition = info.definition.childList[0] as ActivityScratchCardDefinition;
                var iconDef = ItemDefined.GetInstance().GetItemDefinition(definition.costId);
                costIcon.Init("Icon/Prop", iconDef.iconId);
                resourceIcon.Init("Icon/Prop", iconDef.iconId);
                costLabel.text = definition.costNum.ToString();
                this._cost = definition.costNum;
                this._costId = definition.costId;
                
                ShowLastHero();
            }
            // Clear hides the scratch sprite and marks it finished, so no completion fires until
            // the next Reset.
            guaguaLeTestGroup.Clear();
            
            RefreshUI();
        }

        /// <summary>
        /// Waits 0.1 s and then, if isAuto is set, waits another 0.1 s, shows the effect for 0.8 s,
        /// hides both objects, opens the reward list and unlocks drawing. If isAuto is false after
        /// the first wait, the coroutine ends without unlocking.
        /// </summary>
        IEnumerator PlayEffect()
        {
            yield return new WaitForSeconds(0.1f);
            
            if (isAuto)
            {
                yield return new WaitForSeconds(0.1f);
                StartPlayEffect();
                yield return new WaitForSeconds(0.8f);
                ResetAnimatorToEnd();
                PropertyManager.ShowItemList("");
                _effectCorotine = null;
                isLastHaveGet = true;
                RefreshUI();
            }
            
        }

        void ResetAnimatorToStart()
        {
            _guaGameObjectStart.SetActive(true);
            _effectAnimator.SetActive(false);
        }

        void ResetAnimatorToEnd()
        {
            _guaGameObjectStart.SetActive(false);
            _effectAnimator.SetActive(false);
        }

        void StartPlayEffect()
        {
            _guaGameObjectStart.SetActive(false);
            _effectAnimator.SetActive(true);
        }

        public void RefreshUI()
        {
            // The red dot shows when the held count covers one draw; for example, 3 held with a
            // cost of 2 shows it.
            red.SetActive(ItemManager.GetItemCount(_costId) >= _cost);
            resourceLabel.text = ItemManager.GetItemCount(_costId).ToString();
        }

        /// <summary>
        /// Restores the saved hero ids, or falls back to ShowHero(1) when nothing is stored. The
        /// stored string must hold at least as many ids as there are icons.
        /// </summary>
        public void ShowLastHero()
        {
            string id = HotfixPlayerPrefsUtil.GetScratchCardLastSubId();
            if (!string.IsNullOrEmpty(id))
            {
                Transform icons = transform.Find("HeroIcons");

                var heads = id.ToUintArray(',');
                for (int i = 0; i < heroIcons.Count; i++)
                {
                    Transform t = icons.GetChild(i);
                    heroIcons[i].transform.position = t.position;
                    UIUtil.UpdateIconShow(heroIcons[i], heads[i], UIItemSource.ARITIFACT);
                }
            }
            else
            {
                ShowHero(1);
            }
        }

        /// <summary>
        /// Finds the child definition with this sub id, where the last match wins. For each icon
        /// slot i, it picks a random id from the list in unit definition raceType[i], excluding ids
        /// already chosen for earlier slots. def.raceType needs an entry for every icon, and each
        /// filtered list must stay non-empty, or the indexing fails.
        /// </summary>
        public void ShowHero(uint subId)
        {
            ActivityScratchCardDefinition def = null;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                if (activityInfo.definition.childList[i].subId == subId)
                {
                    def = activityInfo.definition.childList[i] as ActivityScratchCardDefinition;
                }
            }
            if(def == null) return;
            raceType.Clear();
            raceType.AddRange(def.raceType);

            heads.Clear();
            string ids = "";
            List<uint> currentIds = new List<uint>();
            for (int i = 0; i < heroIcons.Count; i++)
            {
                currentIds.Clear();
                uint id = raceType[i];
                ScratchCardUnitDefinition spro = ScratchCardUnitDefined.GetInstance().GetDefById(id);
                currentIds.AddRange(spro.raceType);
                for (int j = 0; j < heads.Count; j++)
                {
                    if (currentIds.Contains(heads[j]))
                    {
                        currentIds.Remove(heads[j]);
                    }
                }

                // The integer Random.Range excludes its upper bound; for example, 4 candidates
                // give an index from 0 to 3.
                int index = UnityEngine.Random.Range(0, currentIds.Count);
                uint idx = currentIds[index];
                heads.Add(idx);
            }

            // Sorting with a random comparer reorders the chosen ids before they are displayed and
            // saved.
            heads.Sort(sortRandom);

            Transform icons = transform.Find("HeroIcons");
            for (int i = 0; i < heads.Count; i++)
            {
                // No comma follows the id at index 4, so five ids 3, 8, 1, 9 and 4 are stored as
                // "3,8,1,9,4".
                if (i == 4)
                {
                    ids += heads[i];
                }
                else
                {
                    ids = ids + heads[i] + ",";
                }
                Transform t = icons.GetChild(i);
                heroIcons[i].transform.position = t.position;
                UIUtil.UpdateIconShow(heroIcons[i], heads[i], UIItemSource.ARITIFACT);
            }
            
            HotfixPlayerPrefsUtil.SetScratchCardLastSubId(ids);
        }

        /// <summary>
        /// The integer Random.Range excludes 1, so this comparer returns -1 or 0 and ignores both
        /// values.
        /// </summary>
        public int sortRandom(uint x, uint y)
        {
            return UnityEngine.Random.Range(-1, 1);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(btnDarw).onClick += OnClickDraw;
            UIEventListener.Get(btnDetial).onClick += OnClickDetail;
            guaguaLeTestGroup.OnGuaFinsh += OnGuaFinsh;
            // The tick is added on every enable and removed in OnDisable.
            Tick.AddSecondsInvoke(RefreshTime);
            HotfixActivityManager.activityScratchCardHandler.OnJoinActivity += OnJoinActivityCallback;
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
            PropertyManager.Clear();
            UIEventListener.Get(btnDarw).onClick -= OnClickDraw;
            UIEventListener.Get(btnDetial).onClick -= OnClickDetail;
            guaguaLeTestGroup.OnGuaFinsh -= OnGuaFinsh;
            HotfixActivityManager.activityScratchCardHandler.OnJoinActivity -= OnJoinActivityCallback;
            // Stops a running effect coroutine so that it cannot unlock drawing or refresh the
            // panel after a disable.
            if (_effectCorotine != null)
            {
                Tick.StopCoroutineInvoke(_effectCorotine);
                _effectCorotine = null;
            }
            heroIcons.OnDisable();
        }

        void OnClickDetail(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.DesPanel,TextDefined.GetInstance().GetDefinition("ActivityScratchCardHelp"));
        }
        
        void OnClickDraw(GameObject btn)
        {
            // Blocks a new draw until the current card is scratched or the auto effect has
            // finished.
            if (!isLastHaveGet)
            {
                UIManager.ShowFloatTips("请先刮开当前彩券", 1f);
                return;
            }
            if (ItemManager.GetItemCount(_costId) < _cost)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}不足"),
                                                      ItemDefined.GetInstance().GetItemName(_costId)), 1f);
            }
            else
            {
                PropertyManager.OpenGet();
                ActivityManager.ReqJoinActivity(activityInfo.id, 1, 1);
            }
        }

        void OnJoinActivityCallback(uint activityId,int num,List<uint> subIds)
        {
            // Ignores empty results. RefreshUI runs for any activity id, but the reset and hero
            // display run only for this panel's activity and use only the first sub id.
            if (subIds == null || subIds.Count == 0)
            {
                return;
            }
            uint subId = subIds[0];
            RefreshUI();
            if (activityId == activityInfo.id)
            {
                isLastHaveGet = false;
                guaguaLeTestGroup.Reset();
                ResetAnimatorToStart();
                ShowHero(subId);
                // The effect coroutine starts only when the sub id matches a child definition and
                // isAuto is set; any earlier coroutine is stopped first.
                foreach (var cd in activityInfo.definition.childList)
                {
                    if (cd.subId == subId)
                    {
                        if (_effectCorotine != null)
                        {
                            Tick.StopCoroutineInvoke(_effectCorotine);
                        }
                        if (isAuto)
                        {
                            _effectCorotine = Tick.StartCoroutineInvoke(PlayEffect());
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// In manual mode only, finishing the scratch unlocks drawing, shows the rewards and
        /// refreshes the counts; in auto mode PlayEffect does this instead.
        /// </summary>
        void OnGuaFinsh()
        {
            if (!isAuto)
            {
                isLastHaveGet = true;
                PropertyManager.ShowItemList("");
                RefreshUI();
            }
        }

        void RefreshTime()
        {
            
            ActivityManager.GetActivityTimeDes(out timeDes, activityInfo);
            _timeLabel.text = _timeLabel.text = timeDes;
        }
        
        public override void CompleteBg(GameObject go)
        {
            
        }
        public override void CompleteTitle(GameObject go)
        {
            
        }
    }
}

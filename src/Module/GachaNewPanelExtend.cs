/*
 * Shows a guarantee-activity block on a gacha panel. For gacha type 2 only, Init picks one running
 * Guarantee activity whose first child definition lists heroes, and RefreshActivity fills the step
 * counter, progress bar, hero icon and state text from it. SetActivity prefers an activity whose
 * hero is still unset; any other type, or no such activity, hides the block. Clicking the block
 * opens hero selection when more than one hero is offered, the help button opens the activity
 * description, and a join event for the same activity redraws it. The pooled hero icon is kept
 * from its first use until OnDisable returns it.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GachaNewPanelExtend : IGameHotFixItemInterface
    {
        private GameObject _activityGacha;
        private UILabel _stateLabel;
        private CommonIcon _icon;
        private UILabel _stepLabel;
        private UIProgressBar _bar;
        private GameObject _activityHelpButton;
        private byte _gachaType;
        /// <summary>
        /// The activity and its first child definition are reset together in Init and set together
        /// by SetActivity, so either both are null or neither is.
        /// </summary>
        private ActivityInfo _activityInfo;
        private ActivityGuaranteeDefintion _activityDef;

        public override void Awake()
        {
            _activityGacha = transform.Find("ActivityGacha").gameObject;
            _stepLabel = _activityGacha.transform.Find("StepLabel").GetComponent<UILabel>();
            _bar = _stepLabel.transform.Find("Bar").GetComponent<UIProgressBar>();
            _stateLabel = _activityGacha.transform.Find("StateLabel").GetComponent<UILabel>();
            _activityHelpButton = _activityGacha.transform.Find("ActivityGachaButton").gameObject;
        }

        /// <summary>
        /// Only type 2 looks for an activity. Every other type hides the block and clears any icon
        /// already shown.
        /// </summary>
        public void Init(byte type)
        {
            _gachaType = type;
            _activityInfo = null;
            _activityDef = null;

            switch (type)
            {
                case 2:
                  
                    SetActivity();

                    // When no activity qualifies, both fields stay null and the block is hidden as
                    // for other types.
                    if (_activityInfo == null || _activityDef == null)
                    {
                        _activityGacha.SetActive(false);
                        if (_icon != null)
                        {
                            _icon.Clear();
                        }
                    }
                    else
                    {
                        RefreshActivity();
                    }
                  
                    break;
                default:
                    _activityGacha.SetActive(false);
                    if(_icon != null)
                    {
                        _icon.Clear();
                    }
                    break;
            }
        }

        private void RefreshActivity()
        {
            // The heroId in this guarantee state decides between the unselected text and a chosen
            // hero when several heroes are offered.
            var guaranteeInfo = HotfixActivityManager.activityGuaranteeHandler.GetGuarantInfo(_activityDef.id);

            _stepLabel.text = _activityInfo.step.ToString() + "/" + _activityDef.spTimes;
            // Multiplying by 1.0f makes the division floating-point. Step 3 of spTimes 10 gives
            // the label "3/10" and a bar value of 0.3, where integer division would give 0.
            _bar.value = _activityInfo.step * 1.0f / _activityDef.spTimes;

            _activityGacha.SetActive(true);
            // With a single hero there is nothing to pick, so that hero is shown directly with
            // empty state text.
            if (_activityDef.heroList.Length == 1)
            {
                if(_icon == null)
                {
                    // The icon is taken from the pool on first use and kept on the Icon child.
                    // OnDisable hands it back and nulls it, so it is created again after
                    // re-enable.
                    _icon = GameObjectPoolManager.iconCache.AddComponent(_activityGacha.transform.Find("Icon").gameObject);
                }
                _icon.Init(0, _activityDef.heroList[0]);
                _stateLabel.text = string.Empty;
            }
            else
            {
                // A heroId of 0 is treated as no hero picked yet: the icon is cleared and the
                // unselected text is shown.
                if (guaranteeInfo.heroId == 0)
                {
                    if (_icon != null)
                    {
                        _icon.Clear();
                    }
                    
                    _stateLabel.text = LangDefined.GetText("未选择");
                }
                else
                {
                    if (_icon == null)
                    {
                        _icon = GameObjectPoolManager.iconCache.AddComponent(_activityGacha.transform.Find("Icon").gameObject);
                    }
                    _icon.Init(0, guaranteeInfo.heroId);

                    if (_activityDef.heroList.Length == 1)
                    {
                        _stateLabel.text = string.Empty;
                    }
                    else
                    {
                        // IsCanChange decides whether the chosen hero's state reads as changeable
                        // or locked.
                        if (HotfixActivityManager.activityGuaranteeHandler.IsCanChange(_activityInfo, 0))
                        {
                            _stateLabel.text = LangDefined.GetText("可切换");
                        }
                        else
                        {
                            _stateLabel.text = LangDefined.GetText("已锁定");
                        }
                    }
                }
            }
        }
        
        public override void OnDestory()
        {
            
        }

        /// <summary>
        /// Scans Guarantee activities whose first child is an ActivityGuaranteeDefintion with a
        /// non-empty hero list. The first such activity is kept, and if its hero is unset it is
        /// used at once. Otherwise the scan goes on, and the first later activity with an unset
        /// hero replaces it. Example: A (hero set), B (hero set), C (unset) gives C, while A and B
        /// alone give A.
        /// </summary>
        private void SetActivity()
        {
            var guaranteeActivities = ActivityManager.GetActivityListByType(Enums.HotfixActivityType.Guarantee);
            for (var i = 0; i < guaranteeActivities.Count; i++)
            {
                var activityInfo = guaranteeActivities[i];
                if (activityInfo.definition.childList.Count > 0)
                {
                    // The as cast yields null for any other definition type, and such activities
                    // are skipped.
                    var def = activityInfo.definition.childList[0] as ActivityGuaranteeDefintion;
                    if (def != null && def.heroList != null && def.heroList.Length > 0)
                    {
                        var guaranteeInfo = HotfixActivityManager.activityGuaranteeHandler.GetGuarantInfo(activityInfo.id);
                        if(_activityInfo == null)
                        {
                            _activityInfo = activityInfo;
                            _activityDef = def;

                            if(guaranteeInfo.heroId == 0)
                            {
                                return;
                            }
                        }
                        else
                        {
                            if(guaranteeInfo.heroId == 0)
                            {
                                _activityInfo = activityInfo;
                                _activityDef = def;
                                return;
                            }
                        }
                    }
                }
            }
        }
        
        public override void OnDisable()
        {
            // Returns the icon to the pool and drops the reference; RefreshActivity takes a new
            // one when needed.
            if(_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }

            UIEventListener.Get(_activityHelpButton).onClick -= OnHelpClick;
            UIEventListener.Get(_activityGacha).onClick -= OnActivitySelectClick;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
        }

        public override void OnEnable()
        {
            // Handlers are hooked only while enabled, matching the removals in OnDisable.
            UIEventListener.Get(_activityHelpButton).onClick += OnHelpClick;
            UIEventListener.Get(_activityGacha).onClick += OnActivitySelectClick;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
        }

        private void OnJoinActivityEvent(uint id, uint subId, string arg3, int? arg4)
        {
            // Join events for other activities, or for the same id with another subId, are
            // ignored.
            if(_activityDef != null && _activityDef.id == id && _activityDef.subId == subId)
            {
                RefreshActivity();
            }
        }

        private void OnActivitySelectClick(GameObject go)
        {
            if (_activityInfo != null)
            {
                // Single-hero activities have nothing to select, so clicks on the block do nothing
                // for them.
                if (_activityDef.heroList.Length > 1)
                {
                    // The lock is checked before the change count, so a locked activity shows the
                    // locked tip even if changes remain.
                    if (HotfixActivityManager.activityGuaranteeHandler.IsLock(_activityInfo))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("已锁定"));
                        return;
                    }

                    if (!HotfixActivityManager.activityGuaranteeHandler.IsCanChange(_activityInfo))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("无更换英雄次数"));
                        return;
                    }

                    // The selection panel receives the definition, not the activity info.
                    UIManager.ShowModule(Enums.HotfixUIModuleName.HeroGachaSelectPanel, _activityDef);
                }
            }
        }

        private void OnConfirm(object obj)
        {
        }
        
        private void OnHelpClick(GameObject go)
        {
            // The description panel receives a two-element array: the activity name, then its
            // description.
            if(_activityInfo != null)
            {
                UIManager.ShowModule("DesPanel", new []
                {
                    _activityInfo.definition.name,
                    _activityInfo.definition.des,
                });
            }
        }
        
        public override void Start()
        {
            
        }
    }
}

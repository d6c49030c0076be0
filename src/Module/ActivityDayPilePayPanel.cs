/*
 * Lists every child definition of the activity as an ActivityDayPilePayItem row, with no group
 * filtering, progress bar or reward preview. It also keeps a remaining-time label updated each
 * second. Each row handles its own buttons and events. The panel only builds the list, loads the
 * background and title art, and sets the description. Init must follow Awake, which adds the list
 * component and the image loaders it uses.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{

    //领取金额预设
    public class ActivityDayPilePayPanel : IGameHotFixActivityPanelInterface
    {
        HotfixList _sv;
        PrefabMount _prefabMount;
        UILabel _timeLabel;
        UILabel _desLabel;
        UIPreviewLoader unitImgLoader;
        UIPreviewLoader titleLoader;


        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            unitImgLoader = transform.Find("PersonTexture").AddComponent<UIPreviewLoader>();
            titleLoader = transform.Find("TitleTexture").AddComponent<UIPreviewLoader>();
            
            // The HotfixList is added at runtime and given the row prefab from the PrefabMount.
            _sv = gameObject.AddComponent<HotfixList>();
            _sv.itemObject = _prefabMount.GetGameObject("ActivityDayPilePayItem");

            // _sv sits on this panel's own object, so this finds the child "Scroll View" and
            // raises its sort order by 3.
            _sv.transform.Find("Scroll View").GetComponent<UIPanel>().addOrder = 3;

        }


        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // The handler is primed with the bound activity's id before the rows query it.
            HotfixActivityManager.activityDayPilePayHandler.InitInfoDict(activityInfo.id);

            InitSV();
            SecondsInvoke();
            // Removing before adding keeps a single tick registration if Init runs again.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            SetBg();
            SetTitle();
            SetDes();
        }


        void SecondsInvoke()
        {
            string timeStr = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeStr, activityInfo, true);
            _timeLabel.text = timeStr;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // The tick is the only registration this panel makes, so it is the only one removed.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {
        }


  





        void SetBg()
        {
            string imgId=string.Empty;

            if (activityInfo!=null)
            {
                // "unitImgId" is optional. Convert.ToUInt32 throws on text that is not a
                // non-negative integer, and an id of 0 loads nothing.
                if (activityInfo.definition.passHotData.TryGetValue("unitImgId", out imgId))
                {
                    if (!string.IsNullOrEmpty(imgId))
                    {
                        uint id = System.Convert.ToUInt32(imgId);
                        if (id != 0)
                        {
                            unitImgLoader.Init("Preview/Activity", id);
                        }
                    }
                }
            }

           
        }


        void SetTitle()
        {
            if (activityInfo != null)
            {
                if (activityInfo.definition.titleImgId != 0)
                {
                    titleLoader.Init("Preview/Activity", activityInfo.definition.titleImgId);
                }
            }
        }


        void SetDes()
        {
            if (activityInfo != null)
            {
                _desLabel.text = LangDefined.GetText(activityInfo.definition.des);
            }
        }


        void InitSV()
        {
            if (activityInfo != null)
            {
                List<ActivityDayPilePayItemInfo> list = new List<ActivityDayPilePayItemInfo>();

                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    // Every child definition becomes one row in configured order. A child that is
                    // not an ActivityDayPilePayDefinition gives a row with a null definition.
                    ActivityDayPilePayItemInfo _tempInfo = new ActivityDayPilePayItemInfo(); 
                    _tempInfo.definion = activityInfo.definition.childList[i] as ActivityDayPilePayDefinition;
                    list.Add(_tempInfo);
                }

                _sv.InitListWithCache(list);

                // After a rebuild the scroll panel, when present, is reset so the list starts from
                // its first row.
                if (_sv.scrollPanel != null)
                {
                    _sv.scrollPanel.ResetPosition();
                }
            }
        }


    }
}

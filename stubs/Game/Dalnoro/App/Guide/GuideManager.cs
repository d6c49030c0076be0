// Stand-in for the client's GuideManager: the guide progress values, the function guides built at start from the guide table (the
// hot-fix's where it gives one), and the guide screen (GuidePanel) shown for a step.
// Left empty: AddOtherGuide (src's patch replaces it whole). The complete conditions table's config file name (CompleteTable)
// appears nowhere in src: the stand-in's own.
using System;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Qingame.Sproto;
using UnityEngine;

namespace Dalnoro.App.Guide
{
    public static class GuideManager
    {
        public static Action<string> OnClickGuideButton;
        public static Action OnGuideFirstSkillOver;
        public static Action<uint, uint> OnGuideUpdate;

        public static BaseFuncGuideGroup currentFuncGuide;
        public static bool isGuiding;
        public static bool stopOpenGuide;
        public static bool isHideLevelUp;
        public static uint playingFuncGuideId;
        public static List<uint> _newTempHintGuideCompleteList = new List<uint>();
        public static GuideQueueInfo currentGuideInfo;
        public static string currentPath;

        public const string CompleteTable = "guideComplete";
        // The guide screen's module name.
        internal const string GuidePanelName = "GuidePanel";

        // The guide table's complete conditions (GuideCompleteDefinition rows), as read from config.
        public static readonly List<GuideCompleteDefinition> completeDefinitions = new List<GuideCompleteDefinition>();

        private static List<BaseFuncGuideGroup> _mainCityFuncGuideMap = new List<BaseFuncGuideGroup>();
        private static Dictionary<uint, uint> _guideValues = new Dictionary<uint, uint>();
        private static HashSet<uint> _completeFuncGuides = new HashSet<uint>();
        private static HashSet<uint> _openGuides = new HashSet<uint>();
        private static bool _maskSkip;

        // The client's start: each guide group of the guide table gets the client's own guide, which the
        // hot-fix's function guide for that group replaces (for 510 the hot-fix replaces it in the list itself).
        public static void InitializeFuncGuides(Dalnoro.Hotfix.IGameHotFixInterface hotfix)
        {
            _mainCityFuncGuideMap.Clear();
            foreach (uint id in NewGuideGroupsDefined.GetInstance().groups.Keys)
            {
                _mainCityFuncGuideMap.Add(new CommonFuncGuide(id));
                BaseFuncGuideGroup guide = hotfix.GetBaseFuncGuideGroup(id);
                if (guide != null)
                {
                    _mainCityFuncGuideMap[_mainCityFuncGuideMap.Count - 1] = guide;
                }
            }
            AddOtherGuide();
        }

        public static void AddFuncGuide(BaseFuncGuideGroup guide)
        {
            _mainCityFuncGuideMap.Add(guide);
        }

        private static void AddOtherGuide()
        {
        }

        public static uint GetGuideValue(uint typeId)
        {
            return _guideValues.TryGetValue(typeId, out uint value) ? value : 0;
        }

        public static bool IsGuideComplete(long typeId, long value = 1)
        {
            return GetGuideValue((uint)typeId) >= value;
        }

        public static void SetGuideValueToServer(uint typeId, uint value)
        {
            DispatchGuideUpdate(typeId, value);
        }

        private static void DispatchGuideUpdate(uint typeId, uint value)
        {
            _guideValues[typeId] = value;
            OnGuideUpdate?.Invoke(typeId, value);
        }

        // The answer to c3041 (the request SetGuideValueToServer sends, as the hot-fix names it): the value is kept.
        private static void OnSetGuideFromServer(SpRpcResult result)
        {
            if (result.Error == 0 && result.Data["Type"] != null)
            {
                DispatchGuideUpdate(result.Data["Type"].AsUint(), result.Data["Id"].AsUint());
            }
        }

        public static void SetGuideOpen(uint id)
        {
            _openGuides.Add(id);
        }

        public static bool IsGuideOpen(uint id)
        {
            return _openGuides.Contains(id);
        }

        public static bool IsFuncGuideComplete(uint id)
        {
            return _completeFuncGuides.Contains(id);
        }

        public static void SetFuncGuideComplete(uint id)
        {
            _completeFuncGuides.Add(id);
        }

        // Starts the first main-city function guide that may start (one the player can pass is complete); true when one started.
        public static bool CheckFuncGuideStart(bool force = false)
        {
            if (stopOpenGuide || (isGuiding && !force) || (currentFuncGuide != null && currentFuncGuide.isPlaying))
            {
                return false;
            }
            foreach (BaseFuncGuideGroup guide in _mainCityFuncGuideMap)
            {
                if (!IsFuncGuideComplete(guide.id) && guide.IsCanPass())
                {
                    SetFuncGuideComplete(guide.id);
                }
                else if (!IsFuncGuideComplete(guide.id) && guide.IsCheckCanStart())
                {
                    currentFuncGuide = guide;
                    playingFuncGuideId = guide.id;
                    isGuiding = true;
                    guide.Start();
                    return true;
                }
            }
            return false;
        }

        public static void StopMaskSkip()
        {
            _maskSkip = false;
        }

        public static bool StartBuildingInteractive(GuideQueueInfo info, string path, Vector2 size, float delay, Vector2 offset)
        {
            return StartInteractive(info, path);
        }

        public static bool StartUIInteractive(GuideQueueInfo info, string path, Vector2 size, float delay, Vector2 offset, bool pause)
        {
            return StartInteractive(info, path);
        }

        public static bool StartClickScreenInteractive(GuideQueueInfo info, Vector2 size, float delay, Vector2 offset)
        {
            return StartInteractive(info, null);
        }

        // The step is kept and the guide screen shown with it (its target: the object at the step's path, none for a click on
        // the screen); the step's end closes it (GuideQueueController.Next, ClearAll).
        private static bool StartInteractive(GuideQueueInfo info, string path)
        {
            currentGuideInfo = info;
            currentPath = path;
            if (info == null)
            {
                return false;
            }
            GuideUIParamObj paramObj = new GuideUIParamObj();
            paramObj.interactiveObj = path != null ? GameObject.Find(path) : null;
            UIManager.ShowModule(GuidePanelName, paramObj);
            return true;
        }

        public static void DispatchClickGuideButtonEven(string name)
        {
            OnClickGuideButton?.Invoke(name);
        }

        public static void DispatchGuideFirstSkillOver()
        {
            OnGuideFirstSkillOver?.Invoke();
        }

        public static void ClearAll()
        {
            UIManager.HideModule(GuidePanelName);
            currentFuncGuide = null;
            currentGuideInfo = null;
            currentPath = null;
            isGuiding = false;
            playingFuncGuideId = 0;
            _maskSkip = false;
            _newTempHintGuideCompleteList.Clear();
        }
    }
}

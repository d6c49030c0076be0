// Stand-in for the client's GuideQueueController: walks the steps (GuideQueueInfo) of one guide, as the guide table gives them.
using System;
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Qingame.Utils;
using UnityEngine;

namespace Dalnoro.App.Guide
{
    public class GuideQueueController
    {
        // Raised with the step's panel and index when a step has started.
        public static event Action<string, int> OnGuideStart;

        public uint guideId;
        public GuideQueueInfo guideInfo;
        private List<GuideQueueInfo> _list;
        // The step's position in _list (a step's indexId is its position).
        private int _index;
        private string _lastPanelName;
        private bool _isGuiding;
        private bool _timePause;
        private bool _guideLock;
        private List<GameObject> listnerList = new List<GameObject>();

        public GuideQueueController(uint guideId)
        {
            this.guideId = guideId;
            _list = GuideControllerDefined.GetInstance().GetInfoList(guideId);
        }

        public int GetCurrentIndex()
        {
            return _index;
        }

        // Starts the first step.
        public void Start()
        {
            _isGuiding = true;
            _index = -1;
            Next();
        }

        // Leaves the current step (its guide screen closes) and starts the next one; false when there is none left.
        public bool Next()
        {
            UIManager.HideModule(GuideManager.GuidePanelName);
            foreach (GameObject button in listnerList)
            {
                UIEventListener.Get(button).onClick -= ClickAction;
            }
            listnerList.Clear();
            _index++;
            guideInfo = _index < _list.Count ? _list[_index] : null;
            _isGuiding = guideInfo != null;
            if (_isGuiding)
            {
                GuideStartInvoke().StartCoroutineInvoke();
            }
            return _isGuiding;
        }

        // A step's button was clicked: the playing guide goes on.
        private void ClickAction(GameObject go)
        {
            if (GuideManager.currentFuncGuide != null && GuideManager.currentFuncGuide.controller == this)
            {
                GuideManager.currentFuncGuide.GoToNextGuide();
            }
        }

        private void DispatchGuideStart(string panelName, int index)
        {
            OnGuideStart?.Invoke(panelName, index);
        }

        // Starts the current step; the hot-fix replaces it with the client's handling of each step type.
        public IEnumerator GuideStartInvoke()
        {
            yield return null;
            if (_isGuiding && guideInfo != null)
            {
                _lastPanelName = guideInfo.panelName;
                DispatchGuideStart(guideInfo.panelName, guideInfo.indexId);
            }
        }
    }
}

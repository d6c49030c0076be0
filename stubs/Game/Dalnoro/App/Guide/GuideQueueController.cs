// Stand-in for the client's GuideQueueController: walks the steps (GuideQueueInfo) of one guide.
using System.Collections;
using System.Collections.Generic;

namespace Dalnoro.App.Guide
{
    public class GuideQueueController
    {
        public uint guideId;
        public List<GuideQueueInfo> infoList = new List<GuideQueueInfo>();
        public GuideQueueInfo guideInfo;
        private int _index;
        private string _lastPanelName;

        public GuideQueueController(uint guideId)
        {
            this.guideId = guideId;
        }

        public void SetInfoList(List<GuideQueueInfo> list)
        {
            infoList = list ?? new List<GuideQueueInfo>();
            _index = 0;
            guideInfo = infoList.Count > 0 ? infoList[0] : null;
        }

        public int GetCurrentIndex()
        {
            return _index;
        }

        public void Next()
        {
            _index++;
            guideInfo = _index < infoList.Count ? infoList[_index] : null;
        }

        public IEnumerator GuideStartInvoke()
        {
            yield break;
        }
    }
}

// Stand-in for the client's TaskPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnSelectChanged (src's patch replaces it whole); Init, InitNotify, OnEnable, OnDisable (setting up the tabs,
// their red dots and the client's own listeners; src's patches read only prefab parts after them).
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class TaskPanel : BaseAdaptiveMaskPanel
    {
        private PrefabMount _prefabMount;
        private TabBar _tab;
        private TaskSubPanel _welk;
        private TaskDailySubPanel _daily;
        private TaskSubPanel _achieve;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
        }

        public void InitNotify()
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnSelectChanged(int index)
        {
        }
    }
}

// Stand-in for the client's BatchUsePanel: a UI panel; its parts are filled on Awake, Init keeps the item it is opened with and
// sets up the counter (InitUI, with no cap of its own); the OK click uses the counted items (UseItem) and closes the panel.
// Its OK button, "OkButton" (the stand-in's own name: src names none), is wired to OnOkButtonClick on Awake.
// Left empty: InitUI, UseItem (src's patch replaces them whole); OnChangeBack (drawing of the counter's preview text).
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BatchUsePanel : BasePanel
    {
        private Dalnoro.App.Property.ItemInfo _info;
        private CommonIcon _icon;
        private UILabel _nameLanel;
        private BatchCounter _counter;
        private bool _isSetMax;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(transform.Find("OkButton").gameObject).onClick = OnOkButtonClick;
        }

        // Opened with the item to use.
        public override void Init(object obj = null, bool isResume = false)
        {
            _info = obj as Dalnoro.App.Property.ItemInfo;
            InitUI(0);
        }

        public void InitUI(int maxCount)
        {
        }

        public void OnChangeBack()
        {
        }

        public void OnOkButtonClick(GameObject ob)
        {
            if (_info != null && _counter.CurrentValue > 0)
            {
                UseItem(_info.itemId, _counter.CurrentValue);
            }
            UIManager.HideModule("BatchUsePanel", true);
        }

        public void UseItem(uint itemId, long count, uint _paramData = 0)
        {
        }
    }
}

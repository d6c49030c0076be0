// Stand-in for the client's LabTaskInfoPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Init makes a hero slot per the task's heroSlot under _heroGrid (slots "HeroShowItem0"..), each clicked reaching
// OnHeroEmptyBtnClick; a running task's speed-up button (_speedButton) sends LabManager.ReqSpeed with type 0.
// The grid, slot and button names and the type are the stand-in's own (src names none).
// Left empty: OnHeroEmptyBtnClick (src's patch replaces it whole); SetConditionInfo, SetStartBtnState (drawing: the task's
// conditions and its start button).
using Dalnoro.App.Lab;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class LabTaskInfoPanel : BasePanel
    {
        private LabItemInfo _info;
        private GameObject _selectedObj;
        private UIGrid _heroGrid;
        private GameObject _speedButton;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_speedButton).onClick += go => LabManager.ReqSpeed(_info.uid, 0);
        }

        // Opened with the task shown.
        public override void Init(object obj = null, bool isResume = false)
        {
            _info = obj as LabItemInfo;
            _speedButton.SetActive(_info.taskState == LabTimeState.DOING);
            for (int i = 0; i < _info.definition.heroSlot; i++)
            {
                GameObject slot = ViewParts.Child(_heroGrid.transform, "HeroShowItem" + i);
                UIEventListener.Get(slot).onClick = OnHeroEmptyBtnClick;
                if (slot.GetComponent<LabHeroShowItem>() == null)
                {
                    slot.AddComponent<LabHeroShowItem>();
                }
            }
            SetConditionInfo();
            SetStartBtnState();
        }

        public override void OnClose(GameObject button = null)
        {
            base.OnClose(button);
        }

        public void OnHeroEmptyBtnClick(GameObject go)
        {
        }

        private void SetConditionInfo()
        {
        }

        private void SetStartBtnState()
        {
        }
    }
}

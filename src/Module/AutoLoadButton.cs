/*
 * Shows the AutoLoad resource group's download progress as a percentage label and bar, and opens
 * the AutoLoadPanel module when clicked. OnEnable runs Init to draw the current proportion and
 * hide the button when IsGroupDown returns false for the group. Progress events redraw through
 * Init, and completion events repeat only the hide check.
 */
using System;
using Dalnoro.App.UI;
using Dalnoro.App.Version;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class AutoLoadButton : IGameHotFixItemInterface
    {
        private UIProgressBar _bar;
        private UILabel _proLabel;

        public override void Awake()
        {
            _bar = transform.GetComponent<UIProgressBar>();
            _proLabel = transform.Find("ProLabel").GetComponent<UILabel>();

        }

        public void Init()
        {
            // The proportion is a 0 to 1 fraction; Convert.ToInt32 rounds to the nearest integer
            // with ties to even, so 0.456 shows as 46% and 0.125 as 12%.
            double proportion = ResvManager.GetLoadProportion((byte)resvGroupType.AutoLoad);
            _proLabel.text = Convert.ToInt32(proportion * 100) + "%";
            _bar.value = (float)proportion;
            // Because Init is also the progress handler, this visibility check runs again on every
            // progress event.
            if (!ResvManager.IsGroupDown((byte)resvGroupType.AutoLoad))
            {
                gameObject.SetActive(false);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
            ResvManager.OnAutoProgress -= OnAutoProgress;
            ResvManager.OnAutoComplete -= OnAutoComplete;
        }

        public override void OnEnable()
        {
            Init();
            // Init may have just hidden the object; returning here leaves the handlers unattached,
            // and the removals in OnDisable do nothing for a delegate that was never added.
            if (!gameObject.activeSelf)
            {
                return;
            }
            ResvManager.OnAutoProgress += OnAutoProgress;
            ResvManager.OnAutoComplete += OnAutoComplete;
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        private void OnAutoComplete(System.Collections.Generic.List<string> obj)
        {
            // Completion only re-runs the visibility check; the bar and label keep their last
            // progress values.
            if (!ResvManager.IsGroupDown((byte)resvGroupType.AutoLoad))
            {
                gameObject.SetActive(false);
            }
        }

        void OnItemClick(UnityEngine.GameObject go)
        {
            UIManager.ShowModule("AutoLoadPanel");
        }

        private void OnAutoProgress(int arg1, int arg2, long arg3, long arg4)
        {
            Init();
        }

        public override void Start()
        {
        }
    }
}

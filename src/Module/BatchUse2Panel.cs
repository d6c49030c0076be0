/*
 * Shows a quantity picker for one item. Init takes a BatchUse2PanelOpenParm, shows the item's icon
 * and name, and seeds a BatchCounter with its min and max. Every change the counter reports comes
 * back through OnChangeBack, which updates the number label and the slider. The OK button passes
 * the chosen count to the caller's OnClickOk. Handlers are attached in OnEnable and detached in
 * OnDisable, and OnDisable also returns the pooled icon.
 */
using Qingame;
using System;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// Open argument for the panel: min sets both the counter's lower value and its starting value,
    /// max sets its upper value, and OnClickOk receives the count shown when OK is pressed.
    /// </summary>
    public class BatchUse2PanelOpenParm
    {
        public uint itemId;
        public int min;
        public int max;
        public Action<int> OnClickOk;
    }

    public class BatchUse2Panel : IGameHotFixPanelInterface
    {
        private BatchCounter _counter;
        private GameObject _okButton;
        private UISlider _slider;
        private CommonIcon _icon;
        private UILabel _nameLanel;
        private UILabel _numLabel;
        private GameObject _closeBtn;
        public BatchUse2PanelOpenParm setting;

        public override void Awake()
        {
            _counter = transform.Find("CountOperModule").gameObject.AddComponent<BatchCounter>();
            _okButton = transform.Find("OKButton").gameObject;
            _slider = transform.Find("CountOperModule/CountSliderBar").GetComponent<UISlider>();
            _nameLanel = transform.Find("NameLabel").GetComponent<UILabel>();
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _closeBtn = transform.Find("CancleLabel/CloseButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            setting = obj as BatchUse2PanelOpenParm;
            // The icon is fetched from the shared icon pool on every Init, because OnDisable drops
            // it back to the pool and nulls the field.
            _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
            _icon.SetSize(90, 90);
            _icon.Init((byte) IconType.Item, setting.itemId);

            _nameLanel.text = Defined.ItemDefined.GetInstance().GetItemName(setting.itemId);
            // The counter starts at min, and OnChangeBack runs once so the label and slider show
            // that start before the user changes anything.
            _counter.minCount = setting.min;
            _counter.CurrentValue = setting.min;
            _counter.maxCount = setting.max;
            OnChangeBack();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_okButton).onClick -= OnOkButtonClick;
            UIEventListener.Get(_closeBtn).onClick -= this.OnClose;
            _counter.onChangeBack -= OnChangeBack;
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache<CommonIcon>(_icon);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_okButton).onClick += OnOkButtonClick;
            UIEventListener.Get(_closeBtn).onClick += this.OnClose;
            _counter.onChangeBack += OnChangeBack;
        }

        private void OnChangeBack()
        {
            _numLabel.text = _counter.CurrentValue.ToString();
            // The slider shows the count as a fraction of maxCount, so 3 of 10 gives 0.3; without
            // the float cast, integer division would turn that into 0.
            _slider.value = (float) _counter.CurrentValue / _counter.maxCount;
        }

        private void OnOkButtonClick(GameObject ob)
        {
            // This only reports the count to the caller; the panel does not close itself here.
            setting.OnClickOk.Invoke(_counter.CurrentValue);
        }

        public override void Start()
        {
        }
    }
}

/*
 * A guide popup that shows text and an optional background, both read from a guide group
 * definition's passHotData. Init takes the guide id as a uint and records when the panel opened.
 * Clicking the text either exchanges an award once and closes when the exchange event arrives, or
 * closes at once. Clicking the mask closes the panel only after two seconds.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Award;

namespace Dalnoro.Module
{
    public class GuideOpenPanel : IGameHotFixPanelInterface
    {

        private UIDynamicLoader _bgDynamic;
        private UILabel _desLabel;
        private GuideGroupDefinition _def;
        private GameObject _maskButton;
        private float _time;

        public override void Awake()
        {
            // Half-alpha mask; clicks on the mask area do not close the panel through the base
            // mask handling.
            maskAlpha = 0.5f;
            maskClickClose = false;
            _bgDynamic = transform.AddComponent<UIDynamicLoader>();
            _desLabel = this.transform.Find("DesLabel").GetComponent<UILabel>();
            _maskButton = this.transform.Find("MaskButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The open time that OnMaskButtonClick measures against.
            _time = Time.time;
            _def = null;
            // A non-uint argument leaves _def null and the text and background unchanged; clicks
            // on the text then just close the panel.
            if (obj is uint)
            {
                uint guideId = (uint)obj;
                _def = NewGuideGroupsDefined.GetInstance().GetDefinition(guideId);
                if (_def != null)
                {
                    string desText = string.Empty;
                    _def.passHotData.TryGetValue("text", out desText);
                    this._desLabel.text = desText;

                    string bgId;
                    if (_def.passHotData.TryGetValue("bgId", out bgId))
                    {
                        // A missing bgId, or one that converts to 0, clears the background.
                        uint id = bgId.ToUInt32();
                        if (id != 0)
                        {
                            _bgDynamic.Init("Dynamic/Bg", id);
                        }
                        else
                        {
                            _bgDynamic.Clear();
                        }
                    }
                    else
                    {
                        _bgDynamic.Clear();
                    }
                }
            }
        }

        private void OnExchanged(AwardTimesInfo obj)
        {
            UIManager.HideModule(HotfixUIModuleName.GuideOpenPanel);
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {

        }
        public override void OnDisable()
        {
            // Also removes the exchange handler added in OnDesClick.
            AwardManager.OnExchanged -= OnExchanged;
            UIEventListener.Get(_maskButton).onClick -= OnMaskButtonClick;
            UIEventListener.Get(_desLabel.gameObject).onClick -= OnDesClick;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_maskButton).onClick += OnMaskButtonClick;
            UIEventListener.Get(_desLabel.gameObject).onClick += OnDesClick;
        }

        private void OnDesClick(GameObject go)
        {
            string awardIdStr;
            if (_def != null && _def.passHotData.TryGetValue("awardId", out awardIdStr))
            {
                uint awardId = awardIdStr.ToUInt32();

                if (awardId != 0)
                {
                    // If the count is 0 or less, one exchange is requested and the panel stays
                    // open until OnExchanged closes it. The removal before the add keeps a single
                    // handler across clicks. Any other count closes at once.
                    var count = AwardManager.GetTimes(awardId);
                    if (count <= 0)
                    {
                        AwardManager.OnExchanged -= OnExchanged;
                        AwardManager.OnExchanged += OnExchanged;
                        AwardManager.Exchange(awardId, 1);
                        return;
                    }

                }
                UIManager.HideModule(HotfixUIModuleName.GuideOpenPanel);
            }
            else
            {
                UIManager.HideModule(HotfixUIModuleName.GuideOpenPanel);
            }
        }

        private void OnMaskButtonClick(GameObject go)
        {
            // Example: opened at 10.0 s, a click at 11.5 s is ignored and one at 12.1 s closes.
            if (Time.time - _time > 2f)
            {
                UIManager.HideModule(HotfixUIModuleName.GuideOpenPanel);
            }
        }

        /// /// <summary>
        /// Start this instance.
        /// </summary>
        public override void Start()
        {
        }
    }
}

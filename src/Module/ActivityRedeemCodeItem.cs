/*
 * Shows one redeem-code entry. Init stores a definition, and RefreshUI writes its code into the
 * label and requests a background preview texture; the load callback assigns that texture to the
 * texture widget. The goto button's click handler is attached in OnEnable and detached in
 * OnDisable, which also cancels a pending texture request. A click opens the definition's goto
 * target when it is nonzero. Awake must run before Init because it finds the child widgets by
 * name.
 */
using Qingame;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.Misc;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;

namespace Dalnoro.Module
{
    class ActivityRedeemCodeItem : Hotfix.IGameHotFixItemInterface
    {
        private ActivityRedeemCodeDefintion _def;

        private UITexture _tex;

        private GameObject _gotoBtn;

        private UILabel _label;

        public override void Awake()
        {
            _gotoBtn = transform.Find("GotoBtn").gameObject;
            _tex = transform.Find("Texture").GetComponent<UITexture>();
            _label = transform.Find("RedeemCodeLabel").GetComponent<UILabel>();
        }

        public void Init(ActivityRedeemCodeDefintion def)
        {
            _def = def;
            RefreshUI();
        }

        private void RefreshUI()
        {
            if (_def != null)
            {
                _label.text = _def.redeemCode;
                // Any request still pending for this callback is cancelled first, so an item
                // re-initialised with a new definition does not receive the previous image.
                AssetManager.PreviewCancelLoad(OnBgImgIdComplete);
                AssetManager.PreviewLoad("Preview/Activity", _def.imgId, OnBgImgIdComplete, null, LangManager.systemLang);
            }
        }

        private void OnBgImgIdComplete(Texture2D tex)
        {
            _tex.mainTexture = tex;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_gotoBtn).onClick -= OnGotoClick;
            AssetManager.PreviewCancelLoad(OnBgImgIdComplete);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_gotoBtn).onClick += OnGotoClick;
        }

        private void OnGotoClick(GameObject go)
        {
            // A gotoId of 0 is treated as having nowhere to go, so the click does nothing.
            if (_def != null && _def.gotoId != 0)
            {
                PanelGoToUtil.GoTo(_def.gotoId);
            }
        }

        public override void Start()
        {
        }
    }
}

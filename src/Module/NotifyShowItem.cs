/*
 * Displays one notice: its title, body text and an optional picture inside a scroll view. Init
 * stores the info and redraws. The picture is requested from Preview/Activity by texId.
 * OnLoadBgComplete applies it and restores the size captured in Awake.
 */
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Misc;
using Dalnoro.Defined;
using Dalnoro.App.Util;
using Dalnoro.Mount;
using Dalnoro.App.Guide;
using Dalnoro.Utils;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    class NotifyShowItem : IGameHotFixItemInterface
    {
        TextNewNotifyInfo _texInfo;
        UILabel _titleLabel;
        UITexture _texture;
        UILabel _desLabel;
        UIScrollView _sv;
        /// <summary>
        /// The texture's size from the prefab, read once in Awake and reapplied when an image
        /// arrives.
        /// </summary>
        int _width;
        int _height;

        public override void Awake()
        {
            _sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _titleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
            _texture = _sv.transform.Find("Texture").GetComponent<UITexture>();
            _desLabel = _sv.transform.Find("Label").GetComponent<UILabel>();
            _width = _texture.width;
            _height = _texture.height;

        }

        public override void OnDestory()
        {

        }

        public void Init(TextNewNotifyInfo info)
        {
            // A null info is ignored, and the previous notice stays on screen.
            if (info == null)
            {
                return;
            }
            this._texInfo = info;
            RefreshUI();
        }


        private void RefreshUI()
        {
            if(_texInfo != null)
            {
                this._titleLabel.text = _texInfo.title;
                this._desLabel.text = _texInfo.text;
            }
            
            this._texture.width = _width;
            // Height 0 and no texture mean an entry with texId 0, or one still loading, shows no
            // picture.
            _texture.height = 0;
            this._texture.mainTexture = null;
            if (_texInfo.texId != 0)
            {
                // Any pending request for OnLoadBgComplete is cancelled before the new one starts.
                AssetManager.PreviewCancelLoad(OnLoadBgComplete);

                // When the entry's lang flag is set, the system language is passed; otherwise null
                // is passed.
                AssetManager.PreviewLoad("Preview/Activity", _texInfo.texId, OnLoadBgComplete, null, _texInfo.lang ? LangManager.systemLang : null);
            }

            _sv.ResetPosition();
        }

        private void OnLoadBgComplete(Texture2D tex)
        {
            _texture.mainTexture = tex;
            _texture.width = _width;
            _texture.height = _height;
        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {
        }
    }
}

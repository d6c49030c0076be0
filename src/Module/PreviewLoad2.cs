/*
 * Shows a preview texture in the UITexture on the same object: Init requests "pathName/id" from
 * AssetManager, OnComplete puts the loaded texture in place and raises onComplete, and OnErro
 * raises onError. The two path fields let Init skip a request whose path is already loaded and
 * still on screen.
 */
using System;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class PreviewLoad2 : IGameHotFixItemInterface
    {
        private string _fullPathing;
        private string _fullPath;

        public Action<PreviewLoad2> onComplete;
        public Action<PreviewLoad2> onError;

        public UITexture tex
        {
            get { return _tex; }
            set { _tex = value; }
        }

        /// <summary>
        /// 获取立绘预览
        /// </summary>
        /// <param name="pathName">路径不包含id和组</param>
        public void Init(string pathName, uint id, string lang = null)
        {
            // For example pathName "Preview/Hero" and id 12 give "Preview/Hero/12".
            _fullPathing = pathName + "/" + id.ToString();
            // _fullPath is set only on success, so a finished load of the same path is reused
            // while one still pending is requested again.
            if (_fullPath == _fullPathing && _tex.mainTexture != null)
            {
                return;
            }

            // Any earlier request registered with OnComplete is cancelled before the new one is
            // made.
            AssetManager.PreviewCancelLoad(OnComplete);
            AssetManager.PreviewLoad(_fullPathing, OnComplete, OnErro, lang);
        }

        private void OnComplete(Texture2D t)
        {
            _fullPath = _fullPathing;
            _tex.mainTexture = t;
            if (onComplete != null)
            {
                onComplete(this);
            }
        }

        private void OnErro(string parm)
        {
            if (onError != null)
            {
                onError(this);
            }
        }

        public void Clear()
        {
            AssetManager.PreviewCancelLoad(OnComplete);
            // _fullPath is kept, but the texture is now null, so the next Init for that path loads
            // again.
            tex.mainTexture = null;
        }

        public void SetGray(bool falg)
        {
            _tex.SetGray(falg);
        }

        private UITexture _tex;

        public override void Awake()
        {
            _tex = this.transform.GetComponent<UITexture>();
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            AssetManager.PreviewCancelLoad(OnComplete);
            // Clearing both paths makes the first Init after re-enabling request its texture anew.
            _fullPathing = null;
            _fullPath = null;
            Clear();
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}

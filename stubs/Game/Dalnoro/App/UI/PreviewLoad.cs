// Stand-in for the client's preview-texture loader: remembers which picture it shows; nothing is loaded or drawn.
using System;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class PreviewLoad : MonoBehaviour
    {
        public string path;
        public string assetName;
        public Action<PreviewLoad> onComplete;
        private UITexture _tex;

        public UITexture tex
        {
            get
            {
                if (_tex == null)
                {
                    _tex = GetComponent<UITexture>();
                    if (_tex == null)
                    {
                        _tex = gameObject.AddComponent<UITexture>();
                    }
                }
                return _tex;
            }
        }

        public string language;

        // The third argument is a load callback or a language. The stand-in's load finishes at
        // once: the callback and onComplete run before Init returns.
        public void Init(string path, object name, object extra = null)
        {
            this.path = path;
            assetName = name == null ? null : name.ToString();
            language = extra as string;
            Action<PreviewLoad> callback = extra as Action<PreviewLoad>;
            callback?.Invoke(this);
            onComplete?.Invoke(this);
        }

        public bool isGray;

        public void SetGray(bool gray)
        {
            isGray = gray;
        }

        public void Clear()
        {
            path = null;
            assetName = null;
        }
    }
}

// Stand-in for the client's AssetManager: loads assets by path and id; an asset that is not here is a blank placeholder, handed over on the next frame.
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;

namespace Dalnoro.App.Loader
{
    public static class AssetManager
    {
        public enum GameObjectLoadMode
        {
            OnlyLoad,
        }

        public class AssetLoader<T> where T : class
        {
            private sealed class Request
            {
                public string name;
                public Action<T> onComplete;
                public bool instance;
            }

            private readonly Func<string, T> _make;
            private readonly List<Request> _pending = new List<Request>();
            private readonly Dictionary<string, T> _loaded = new Dictionary<string, T>();

            internal AssetLoader(Func<string, T> make)
            {
                _make = make;
            }

            private T Get(string name)
            {
                T asset;
                if (!_loaded.TryGetValue(name, out asset))
                {
                    asset = _make(name);
                    _loaded[name] = asset;
                }
                return asset;
            }

            private void Queue(string name, Action<T> onComplete, bool instance)
            {
                if (_pending.Count == 0)
                {
                    Tick.AddFrameInvoke(Flush);
                }
                _pending.Add(new Request { name = name, onComplete = onComplete, instance = instance });
            }

            private void Flush()
            {
                Tick.RemoveFrameInvoke(Flush);
                Request[] done = _pending.ToArray();
                _pending.Clear();
                foreach (Request r in done)
                {
                    T asset = r.instance ? Instantiate(Get(r.name)) : Get(r.name);
                    if (r.onComplete != null)
                    {
                        r.onComplete(asset);
                    }
                }
            }

            private static T Instantiate(T asset)
            {
                GameObject go = asset as GameObject;
                return go != null ? UnityEngine.Object.Instantiate(go) as T : asset;
            }

            public void Load(string path, object id, Action<T> onComplete, Action<string> onError = null, object userData = null, bool isCache = false)
            {
                Queue(path + "/" + id, onComplete, false);
            }

            public void Load(string fullName, Action<T> onComplete, Action<string> onError = null, object userData = null, bool isCache = false)
            {
                Queue(fullName, onComplete, false);
            }

            public void LoadInstance(string path, object id, Action<T> onComplete, Action<string> onError = null, object userData = null, bool isCache = false)
            {
                Queue(path + "/" + id, onComplete, true);
            }

            public T GetCacheInstantiate(string path, object id)
            {
                return Instantiate(Get(path + "/" + id));
            }

            public void CancelLoad(Action<T> onComplete, string fullName = null)
            {
                _pending.RemoveAll(r => r.onComplete == onComplete && (fullName == null || r.name == fullName));
            }
        }

        private static UnityEngine.Object[] _uiBaseAssets = new UnityEngine.Object[0];
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        private static TextureLoader _iconLoader = new TextureLoader(BlankTexture);

        public static TextureLoader iconLoader
        {
            get { return _iconLoader; }
        }

        private static readonly AssetLoader<Texture2D> previewLoader = new AssetLoader<Texture2D>(BlankTexture);
        public static readonly AssetLoader<AudioClip> audioMusicLoader = new AssetLoader<AudioClip>(name => new AudioClip { name = name });
        public static readonly AssetLoader<GameObject> prefabLoader = new AssetLoader<GameObject>(GameObject.CreatePlaceholderAsset);
        public static readonly AssetLoader<GameObject> effectLoader = new AssetLoader<GameObject>(GameObject.CreatePlaceholderAsset);

        internal static Texture2D BlankTexture(string name)
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.name = name;
            return texture;
        }

        public static T AddUIComponent<T>(Component target) where T : Component
        {
            return AddUIComponent<T>(target.gameObject);
        }

        public static T AddUIComponent<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }

        public static void PreviewLoad(string path, object id, Action<Texture2D> onComplete, Action<string> onError = null, string lang = null, bool isCache = false)
        {
            previewLoader.Load(path, string.IsNullOrEmpty(lang) ? id : id + "_" + lang, onComplete, onError);
        }

        public static void PreviewCancelLoad(Action<Texture2D> onComplete, Action<string> onError = null)
        {
            previewLoader.CancelLoad(onComplete);
        }

        public static AudioClip GetUIBaseAudioClip(string name)
        {
            return new AudioClip { name = name };
        }

        private static GameObject Prefab(string name)
        {
            GameObject prefab;
            if (!s_Prefabs.TryGetValue(name, out prefab) || prefab == null)
            {
                prefab = GameObject.CreatePlaceholderAsset(name);
                s_Prefabs[name] = prefab;
            }
            return prefab;
        }

        public static GameObject GetMixesPrefab(string name)
        {
            return Prefab(name);
        }

        public static GameObject GetUIMixePrefab(string name)
        {
            return Prefab(name);
        }

        public static GameObject GetUIBasePrefab(UnityEngine.Object[] assets, string name)
        {
            if (assets != null)
            {
                foreach (UnityEngine.Object asset in assets)
                {
                    if (asset is GameObject && asset.name == name)
                    {
                        return (GameObject)asset;
                    }
                }
            }
            return Prefab(name);
        }

        public static void LoadUIModule(string name, Action<GameObject> onComplete, Action<string> onError = null, GameObjectLoadMode mode = GameObjectLoadMode.OnlyLoad)
        {
            prefabLoader.Load(name, onComplete, onError);
        }
    }
}

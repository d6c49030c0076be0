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

        // The client puts a new instance of T's prefab under the parent at each call.
        public static T AddUIComponent<T>(GameObject parent) where T : Component
        {
            GameObject go = GameObject.CreatePlaceholder(typeof(T).Name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        // The client's start sets up its loaders (GlobalLogic.StartHotfix).
        internal static void InitializeLoader()
        {
            _iconLoader = new TextureLoader(BlankTexture);
        }

        // Drops the cached prefabs; they are made again on the next lookup.
        private static void OnLowMemory()
        {
            s_Prefabs.Clear();
        }

        public static void PreviewLoad(string path, object id, Action<Texture2D> onComplete, Action<string> onError = null, string lang = null, bool isCache = false)
        {
            previewLoader.Load(path, string.IsNullOrEmpty(lang) ? id : id + "_" + lang, onComplete, onError);
        }

        public static void PreviewLoad(string fullPath, Action<Texture2D> onComplete, Action<string> onError = null, string lang = null)
        {
            previewLoader.Load(string.IsNullOrEmpty(lang) ? fullPath : fullPath + "_" + lang, onComplete, onError);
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

// Stand-in for the client's AssetLoader<T>: loads assets of one kind by path and id; an asset that is not here is a blank placeholder, handed over on the next frame.
using System;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;

namespace Dalnoro.App
{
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

        public void Load(string path, object id, Action<T> onComplete, Action<string> onError = null, object userData = null, bool isCache = false, bool isWaitLoad = false)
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
}

/*
 * Loads a prefab model under a UI object and keeps its renderers sorted above the enclosing NGUI
 * panel. Get finds or attaches the loader through a HotfixItem, and Init requests a prefab by path
 * after cancelling any load still pending. OnLoadComplete swaps in the new model, scales it, sets
 * renderer order and may start a looping idle Spine animation. _loadingFullName tracks the request
 * in flight and _fullName the last one that finished, so asking again for the shown path starts no
 * new load. Panel order changes reach UpdateOrder only while the component is enabled.
 */
using Qingame.Utils;
using Spine.Unity;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class UIModelLoader : IGameHotFixItemInterface
    {
        GameObject model;

        string _loadingFullName;
        string _fullName;

        int addOrder;
        bool playIdleAnim;

        /// <summary>
        /// Returns null for a null object. Otherwise it reuses the object's HotfixItem, or adds one
        /// named UIModelLoader and calls InitAwake on it at once. If an existing HotfixItem hosts
        /// another hotfix type, the as cast returns null.
        /// </summary>
        public static UIModelLoader Get(GameObject go)
        {
            if(go == null)
            {
                return null;
            }

            var item = go.GetComponent<HotfixItem>();

            if(item == null)
            {
                item = go.AddComponent<HotfixItem>();
                item.hotfixName = "UIModelLoader";
                item.InitAwake();
            }

            return item.panel as UIModelLoader;
        }

        public void Init(string childPath, uint resId, int addOrder = 1, bool playIdleAnim = true)
        {
            // Joins folder and id with a slash: "Role" and 1001 give "Role/1001".
            this.Init(childPath + "/" + resId.ToString(), addOrder, playIdleAnim);
        }
 
        public void Init(string fullName, int addOrder = 1, bool playIdleAnim = true)
        {
            // Order and idle flag are stored even when no new load starts. The new addOrder takes
            // effect on the next UpdateOrder.
            this.addOrder = addOrder;
            this.playIdleAnim = playIdleAnim;

            // Any pending request is cancelled first, so only the newest requested path is waited
            // on.
            if(!string.IsNullOrEmpty(_loadingFullName))
            {
                AssetManager.prefabLoader.CancelLoad(OnLoadComplete, _loadingFullName);
            }

            // The path is compared with the last completed one, so asking for the model already
            // shown starts no load.
            if (fullName != _fullName)
            {
                _loadingFullName = fullName;
                AssetManager.prefabLoader.Load(fullName, OnLoadComplete, OnLoadError, null, true);
            }
        }

        public void UpdateOrder()
        {
            // Example: a parent panel at sortingOrder 10 with addOrder 1 puts every renderer under
            // the model at 11.
            var panel = gameObject.GetComponentInParent<UIPanel>();

            if (gameObject != null && model != null)
            {
                var sideEffects = model.GetComponentsInChildren<Renderer>();

                foreach (var sfx in sideEffects)
                {
                    if (sfx != null)
                    {
                        sfx.sortingOrder = panel.sortingOrder + addOrder;
                    }
                }
            }
        }

        public void Clear()
        {
            // Destroys every child of the host, including the loaded model. Resetting _fullName
            // lets the next Init load the same path again.
            NGUITools.DestroyChildren(gameObject.transform);
          
            if (!string.IsNullOrEmpty(_loadingFullName))
            {
                AssetManager.prefabLoader.CancelLoad(OnLoadComplete, _loadingFullName);
                _loadingFullName = string.Empty;
            }

            _fullName = string.Empty;
        }

        private void OnLoadComplete(GameObject model)
        {
            if (this.model != null)
            {
                // Only one model is kept: the previous one is destroyed before the new one is
                // parented.
                GameObject.Destroy(this.model);
            }

            this.model = model;

            TransformUtil.SetParentAndLayer(gameObject, model);

            model.SetActive(true);

            float scale = 100;

            model.transform.localScale = new Vector3(scale, scale, scale);

            UpdateOrder();

            if (playIdleAnim)
            {
                PlayAnim(model, "idle");
            }

            // Recorded last, so Init counts this path as shown only after its load completed.
            this._fullName = _loadingFullName;
        }

        private void PlayAnim(GameObject go, string anim)
        {
            SkeletonAnimation skeleton = go.GetComponentInChildren<SkeletonAnimation>();

            if (skeleton != null && skeleton.state != null)
            {
                // Plays on track 0, looping.
                skeleton.state.SetAnimation(0, anim, true);
            }
        }

        private void OnUIPanelOrderChange()
        {
            UpdateOrder();
        }

        private void OnLoadError(string error)
        {
            Debugger.Log(error);
        }

        public override void Awake()
        {
  
        }

        public override void OnEnable()
        {
            // UIPanel.OnUIPanelOrderChange is static, and the matching removal in OnDisable stops
            // order updates while disabled.
            UIPanel.OnUIPanelOrderChange += OnUIPanelOrderChange;
        }

        public override void OnDisable()
        {
            // A load still pending at disable is cancelled and forgotten, so re-enabling does not
            // restart it; Init has to be called again.
            if (!string.IsNullOrEmpty(_loadingFullName))
            {
                AssetManager.prefabLoader.CancelLoad(OnLoadComplete, _loadingFullName);
                _loadingFullName = string.Empty;
            }
          
            UIPanel.OnUIPanelOrderChange -= OnUIPanelOrderChange;
        }

        public override void Start()
        {
          
        }

        public override void OnDestory()
        {
           
        }
    }
}

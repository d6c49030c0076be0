// Stand-in for the client's IGameHotFixItemInterface: the base of every hot-fix view script, driven by the HotfixItem that hosts it.
// Left empty: CompleteTitle, CompleteBg, ActivityListInfoToReset, OnDestory, RefreshUI, Start, OnEnable, Awake, OnDisable, PlayStartTween, OnItemSelected, OnClose (base members that subclasses override).
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.Hotfix
{
    public class IGameHotFixItemInterface
    {
        public GameObject gameObject;
        public Transform transform;
        public MonoBehaviour panel;
        public bool maskClickClose = true;
        public float maskAlpha = 0.8f;

        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void OnDestory()
        {
        }

        private bool _initForwarding;

        // The Init overloads a class does not override pass the call on to the ones it does, so the
        // client may call any of them; an ActivityInfo also becomes an activity page's activityInfo.
        public virtual void Init(object obj)
        {
            ForwardInit(obj, false, 1);
        }

        public virtual void Init(object obj = null, bool isResume = false)
        {
            ForwardInit(obj, isResume, 2);
        }

        public virtual void Init(ActivityInfo info)
        {
            ForwardInit(info, false, 3);
        }

        private void ForwardInit(object obj, bool isResume, int from)
        {
            if (_initForwarding)
            {
                return;
            }
            _initForwarding = true;
            try
            {
                ActivityInfo info = obj as ActivityInfo;
                IGameHotFixActivityPanelInterface page = this as IGameHotFixActivityPanelInterface;
                if (info != null && page != null)
                {
                    page.activityInfo = info;
                }
                if (from != 2)
                {
                    Init(obj, isResume);
                }
                if (from != 1)
                {
                    Init(obj);
                }
                if (from != 3 && info != null)
                {
                    Init(info);
                }
            }
            finally
            {
                _initForwarding = false;
            }
        }

        public virtual void OnClose(GameObject button = null)
        {
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void PlayStartTween(float delay, float time)
        {
        }

        public virtual void OnItemSelected(bool flag)
        {
        }

        public virtual void CompleteTitle(GameObject go)
        {
        }

        public virtual void CompleteBg(GameObject go)
        {
        }

        public virtual void ActivityListInfoToReset()
        {
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }
}

/*
 * Represents one selectable tile in the left grid of the pile-prize panel. Init hides the Normal
 * child once the prize's claim limit is used up and clears the Select highlight. SetSelect
 * switches that highlight, and SetTween plays a Dissolve on Normal/Tex that turns itself off when
 * OnDissolveComplete fires. Awake must run before Init, because Init uses the children Awake
 * caches.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityTediousPileItem : IGameHotFixItemInterface
    {
        public PilePrizeInfo prizeInfo;

        private GameObject _normal;
        private GameObject _select;

        private Dissolve _dissolve;


        public override void Awake()
        {
            _normal = transform.Find("Normal").gameObject;
            _select = transform.Find("Select").gameObject;
            // The Dissolve stays disabled until SetTween enables it; its speed is set only here.
            _dissolve = _normal.transform.Find("Tex").AddComponent<Dissolve>();
            _dissolve.enabled = false;
            _dissolve.dissolveSpeed = 1.5f;
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            _dissolve.OnDissolveComplete -= OnDissolveComplete;

        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
            
        }

        public void Init(PilePrizeInfo pInfo)
        {
            prizeInfo = pInfo;
            int[] limit = prizeInfo.Definition.GetLimit();
            int times = limit[0];
            bool ishave = limit[1] == 1;
            int daylimit = prizeInfo.getTimes;

            if (ishave && daylimit >= times)
            {
                _normal.SetActive(false);
            }
            _dissolve.enabled = true;
            _dissolve.enabled = false;
            SetSelect(false);
        }

        public void SetSelect(bool v)
        {
            _select.SetActive(v);
        }

        public void SetTween()
        {
            // Removing before adding keeps a single subscription when SetTween runs twice for one
            // claim, as the panel's coroutine does.
            _dissolve.OnDissolveComplete -= OnDissolveComplete;
            _dissolve.OnDissolveComplete += OnDissolveComplete;
            _dissolve.enabled = true;
        }

        private void OnDissolveComplete()
        {
            _dissolve.enabled = false;
        }
    }
}

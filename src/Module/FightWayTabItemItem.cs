/*
 * A tab entry in a hot-fix loop list that shows one formation's name and reports clicks back to
 * the formation info it was given. Init reads a FormationShowInfo from the "info" key of the loop
 * info's extended dictionary. RefreshUI and the click handler both read that info, so Init must
 * run before either of them. The click listener is added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
namespace Dalnoro.Module
{
    internal class FightWayTabItemItem : IGameHotFixLoopItemInterface
    {
        private Mount.ToggleButton _select;
        private UILabel _nameLabel;

        private FormationShowInfo _info;

        Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }
        public override void Awake()
        {
            _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
            _select = gameObject.GetComponent<Mount.ToggleButton>();
        }
        public override void Init(object obj)
        {

            // If obj is not a HotfixCurrencyLoopBaseInfo, the `as` cast yields null and the member
            // access throws. If the dictionary has no "info" key, the indexer throws
            // KeyNotFoundException.
            _info = (((System.Collections.Generic.Dictionary<string, object>)(obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict)["info"] as FormationShowInfo);
        }

        /// <summary>
        /// OnItemSelected does nothing, so the toggle's highlight changes only when outside code
        /// calls this method.
        /// </summary>
        public void SetSelect(bool bo)
        {
            _select.selected = bo;
        }
        public override void RefreshUI()
        {
            _nameLabel.text = _info.formationInfoHandler.name;
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnClickTab;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this.gameObject).onClick -= OnClickTab;
        }

        void OnClickTab(GameObject btn)
        {
            // Hands the info its own DataId, so the info's callback knows which tab was clicked.
            _info.OnClickTab(_info.DataId());
        }
    }
}

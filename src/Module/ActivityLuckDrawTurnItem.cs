/*
 * Renders one slot of the lucky-draw wheel: a normal slot shows its first award's icon, a special
 * slot shows only a special background. The panel rotates the slot's transform, fills it through
 * Init and toggles its claimed mark through SetGeted.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class ActivityLuckDrawTurnItem : IGameHotFixItemInterface
    {
        public CommonIcon Icon { get { return _Icon; } }
        /// <summary>
        /// Set only by Init with a non-null definition; SetGeted reads isSpecial from it.
        /// </summary>
        public ActivityLuckDrawDefintion Def { get; private set; }
        private CommonIcon _Icon;
        private UILabel _labelReward;
        private GameObject _Geted;
        private Transform _unRotate;
        private GameObject _specilBg;
        private GameObject _nomalBg;

        public override void Awake()
        {
            _labelReward = transform.Find("unRotate/ItemName").GetComponent<UILabel>();
            _Geted = transform.Find("unRotate/ItemGeted").gameObject;
            _unRotate = transform.Find("unRotate");
            _specilBg = transform.Find("SpecilBg").gameObject;
            _nomalBg = transform.Find("NomalBg").gameObject;
        }

        public  void Init(ActivityLuckDrawDefintion def)
        {
            if (_Icon == null)
            {
                _Icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("unRotate/Icon"));
            }
            // A null definition leaves the slot's display and Def as they were.
            if (def != null)
            {
                Def = def;
                // Icon and normal background show only for non-special slots, the special
                // background only for special ones.
                _Icon.gameObject.SetActive(!def.isSpecial);
                _nomalBg.SetActive(!def.isSpecial);
                _specilBg.SetActive(def.isSpecial);
                if (!def.isSpecial)
                {
                    //isSpecial  替换按钮
                    _Icon.gameObject.SetActive(true);
                    // With no award entries the icon keeps whatever it showed before.
                    if (def.getAwards != null && def.getAwards.list != null && def.getAwards.list.Count > 0)
                    {
                        UIUtil.UpdateIconShow(_Icon, def.getAwards.list[0].id, def.getAwards.list[0].type, def.getAwards.list[0].count,
                             false, _Icon.gameObject);
                    }
                }
            }
        }

        public void SetGeted(bool isGeted)
        {
            // Special slots never show the claimed mark.
            _Geted.SetActive(isGeted && !Def.isSpecial);
        }
        
        /// <summary>
        /// Empty, so the panel's calls to it after each rotation change nothing.
        /// </summary>
        public void UpdateRotateShow()
        {
        }


        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // _Icon exists only after Init, so before Init there is nothing to unregister.
            if (_Icon != null)
                TipsManager.UnRegister(_Icon.gameObject);
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}

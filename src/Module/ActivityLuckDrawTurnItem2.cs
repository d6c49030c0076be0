/*
 * Displays one slot of a luck-draw wheel: a reward icon, a name label, a received marker, and
 * either a normal or a special background. Init stores the slot definition and shows its first
 * reward, SetGeted toggles the received marker, and OnDisable unregisters the icon from
 * TipsManager.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    class ActivityLuckDrawTurnItem2 : IGameHotFixItemInterface
    {
        private CommonIcon _Icon;
        public CommonIcon Icon
        {
            get { return _Icon; }
        }
        public ActivityLuckDrawDefintion Def { get; private set; }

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

        /// <summary>
        /// 初始化列表元素
        /// </summary>
        public void Init(ActivityLuckDrawDefintion def)
        {
            // The CommonIcon is added on the first Init and reused afterwards. A null def leaves
            // the slot and Def unchanged.
            if (_Icon == null)
            {
                _Icon = transform.Find("unRotate/Icon").AddUIComponent<CommonIcon>();
            }
            if (def != null)
            {
                Def = def;
                _Icon.gameObject.SetActive(!def.isSpecial);
                // Special slots show the special background and normal slots the normal one. The
                // icon is then made active in both cases, and is filled from the first entry of
                // getAwards when that list is non-empty.
                _nomalBg.SetActive(!def.isSpecial);
                _specilBg.SetActive(def.isSpecial);
                //奖励类型判断
                _Icon.gameObject.SetActive(true);
                if (def.getAwards != null && def.getAwards.list != null && def.getAwards.list.Count > 0)
                    _Icon.UpdateIconShow(def.getAwards.list[0].id,
                        def.getAwards.list[0].type, def.getAwards.list[0].count, false, _Icon.gameObject);
            }
        }

        public void SetGeted(bool isGeted)
        {
            //隐藏处理
            _Geted.SetActive(isGeted && !Def.isSpecial);
        }

        public void UpdateRotateShow()
        {
            
        }
        public override void OnDestory()
        {
            
        }

        /// <summary>
        /// Before any Init, _Icon is null and there is nothing to unregister.
        /// </summary>
        public override void OnDisable() {
            if (this._Icon != null)
                TipsManager.UnRegister(this._Icon.gameObject);
        }

        public override void OnEnable() { }

        public override void Start()
        {
        }
    }
}

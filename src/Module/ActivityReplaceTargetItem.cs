/*
 * Shows one target hero for an activation id. Init stores the id, takes a CommonIcon from the
 * shared icon cache if none is held, fills it from the activation definition's unit and rank, and
 * registers a long-press tip. Select toggles the icon's highlight. OnDisable returns the icon to
 * the cache and removes the tip, so the next Init after re-enabling takes a fresh icon.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 替换英雄活动目标物体
    /// </summary>
    public class ActivityReplaceTargetItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// 图标
        /// </summary>
        private CommonIcon _icon;
        /// <summary>
        /// id
        /// </summary>
        private uint _id;

        /// <summary>
        /// 属性
        /// </summary>
        public uint id
        {
            get { return _id; }
        }

        /// <summary>
        /// 重载:awake
        /// </summary>
        public override void Awake()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(uint id)
        {
            _id = id;

            // An icon is fetched only when none is held; OnDisable clears the field, so each
            // enable-and-Init cycle holds at most one cached icon.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            }

            var def = UnitDefined.GetInstance().GetActivationDefinition(_id);
            // For an unknown id the icon is not filled and no tip is registered, though the id is
            // still stored and exposed.
            if(def != null)
            {
                _icon.Init(0, def.unitId, def.rank);
                _icon.isSelect = false;
                TipsManager.RegisterLongPress("HeroMainPanelTipsSkin", gameObject, (byte)TipsUnitType.Activation, def);
            }
        }

        /// <summary>
        /// 选中
        /// </summary>
        /// <param name="flag"></param>
        public void Select(bool flag)
        {
            // Does nothing before Init or after OnDisable has released the icon.
            if (_icon != null)
            {
                _icon.isSelect = flag;
            }
        }

        /// <summary>
        /// 摧毁
        /// </summary>
        /// <returns></returns>
        public override void OnDestory()
        {

        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        public override void OnDisable()
        {
            if(_icon != null)
            {
                // The icon goes back to the shared cache and the reference is cleared so Select
                // cannot touch it again. The tip registration made in Init is removed too.
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }           
            TipsManager.UnRegister(gameObject);      
        }

        /// <summary>
        /// 打开
        /// </summary>
        /// <returns></returns>
        public override void OnEnable()
        {
        }

        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {

        }
    }
}

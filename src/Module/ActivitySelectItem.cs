/*
 * A cell of the looping scroll list in ActivitySelectPanel that shows one award. Init takes the
 * AwardInfoDefinition that the panel stores under the "def" key of each
 * HotfixCurrencyLoopBaseInfo. RefreshUI attaches or reuses a CommonIcon from the shared icon cache
 * and fills it through UIUtil.UpdateIcon. OnItemSelected toggles the highlight, and OnDisable
 * returns the icon to the cache.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
using Dalnoro.App.UI;

namespace Dalnoro.Module
{
    /// <summary>
    /// 选择活动Item
    /// </summary>
    public class ActivitySelectItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// 数据源
        /// </summary>
        private AwardInfoDefinition _def;
        /// <summary>
        /// 图标
        /// </summary>
        private CommonIcon _icon;

        /// <summary>
        /// 重载: awake
        /// </summary>
        public override void Awake()
        {
        }

        /// <summary>
        /// 重载: 初始化
        /// </summary>
        /// <param name="obj"></param>
        public override void Init(object obj)
        {
            // _def is kept unchanged when obj is null, is not a HotfixCurrencyLoopBaseInfo, or has
            // no AwardInfoDefinition under "def". A reused cell then redraws its previous award.
            if(obj != null)
            {
                HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
                object defObj;
                if (info != null && info.hotfixExtendedDict.TryGetValue("def", out defObj) && defObj is AwardInfoDefinition)
                {
                    _def = defObj as AwardInfoDefinition;
                }
            }
        }

        /// <summary>
        /// 重载: 销毁
        /// </summary>
        public override void OnDestory()
        {
        }

        /// <summary>
        /// 重载: 不可用
        /// </summary>
        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
        }

        /// <summary>
        /// 重载: 启用
        /// </summary>
        public override void OnEnable()
        {
        }
        /// <summary>
        /// 重载: Item被选择
        /// </summary>
        /// <param name="flag"></param>
        public override void OnItemSelected(bool flag)
        {
            // Before RefreshUI has attached an icon, or after OnDisable, selection changes nothing
            // visible.
            if (_icon != null)
            {
                _icon.isSelect = flag;
            }
        }
        /// <summary>
        /// 重载: 播放起始动画
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="time"></param>
        public override void PlayStartTween(float delay, float time)
        {
        }
        /// <summary>
        /// 重载: 刷新UI
        /// </summary>
        public override void RefreshUI()
        {
            if (_def != null)
            {
                // The current icon is passed in, so a held icon can be reused. After OnDisable the
                // field is null and a cached icon is attached again.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
                // The award's id, type and count fill the icon. The definition returned here
                // supplies the name label, and a null result leaves the label empty.
                var def = UIUtil.UpdateIcon(_icon, _def.id, _def.type, _def.count, true, true, 0, null, TipsTriggerType.Auto, (byte)TipsUnitType.Prop);
                if(def != null)
                {
                    _icon.nameLabel = def.name;
                }
                else
                {
                    _icon.nameLabel = string.Empty;
                }
            }
        }
        /// <summary>
        /// 开始
        /// </summary>
        public override void Start()
        {
        }
    }
}

/*
 * Renders one row of a required item. It holds an icon built from the "Icon" child and a count
 * label from the "GoldLabel" child. Init fills both from an award definition. In cost mode, the
 * count is colored by whether the player owns enough of the item.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.Utils;
using Dalnoro.Utils;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 子项需要物体
    /// </summary>
    public class NeedCostItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;

        //物品数量
        private UILabel _label;


        /// <summary>
        /// 隐藏引用
        /// </summary>
        public override void Awake()
        {
            // Both references are resolved once here, so Init must not run before Awake or it will
            // dereference null fields.
            _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon"));
            _label = transform.Find("GoldLabel").GetComponent<UILabel>();
        }

        public void Init(AwardInfoDefinition def, bool isShow = false)
        {
            // The icon is always initialised as the award currency type, using the definition's id
            // as the item id.
            _icon.Init((byte)CurrencyTypeEnum.AWARD, def.id);
            if (isShow)
            {
                // Cost mode compares the owned count against the required count. For example,
                // owning 5 against a need of 10 shows the cost-formatted 10 in red, while owning
                // 12 shows it in white.
                _label.text = ItemManager.GetItemCount(def.id) >= def.count ? TextColorUtil.GetWhilte(TextUtil.ShowCostNum((long)def.count)) : TextColorUtil.GetRed(TextUtil.ShowCostNum((long)def.count));
            }
            else
            {
                // Outside cost mode the owned count is not checked, and the amount uses the "get"
                // number format instead of the cost one.
                _label.text = TextUtil.ShowGetNum((long)def.count);
            }

        }

        /// <summary>
        /// 销毁物体
        /// </summary>
        public override void OnDestory()
        {
        }

        /// <summary>
        /// 物体不显示
        /// </summary>
        public override void OnDisable()
        {

        }

        /// <summary>
        /// 物体显示
        /// </summary>
        public override void OnEnable()
        {

        }

        public override void Start()
        {
        }
    }
}

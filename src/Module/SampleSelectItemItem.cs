/*
 * Draws one cell of the item-selection grid and shows whether that cell is the selected one. Init
 * unpacks a HotfixCurrencyLoopBaseInfo whose extended dictionary holds the cell's ItemInfo under
 * "info" and the shared open parameter under "parm". RefreshUI then takes a pooled icon from the
 * "Icon" child, fills it, registers long-press tips and calls RefreshSelect. Every cell holds the
 * same parm object, so one curSelect value decides the highlight across the whole grid. OnDisable
 * returns the icon to the pool, so the next RefreshUI fetches a new one.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.Module {
    public class SampleSelectItemItem : IGameHotFixItemInterface {
        private SampleSelectItemOpenParm parm;

        private CommonIcon _icon;
        public HotfixCurrencyLoopBaseInfo baseInfo;
        public ItemInfo info;

        public override void Awake() {

        }

        /// <summary>
        /// obj must be a HotfixCurrencyLoopBaseInfo. The dictionary indexer throws if "info" or
        /// "parm" is missing. When the dictionary is null, info and parm keep whatever values they
        /// had before.
        /// </summary>
        public void Init(object obj) {
            baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            if (baseInfo.hotfixExtendedDict != null) {
                info =
                    baseInfo.hotfixExtendedDict["info"] as ItemInfo;
                parm = 
                    baseInfo.hotfixExtendedDict["parm"] as
                        SampleSelectItemOpenParm;
            }
        }

        public override void OnDestory() {

        }

        public override void OnDisable() {
            if (_icon != null) {
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
        }

        public override void OnEnable() {
            TipsManager.UnRegister(gameObject);
        }

        /// <summary>
        /// Does nothing until Init has set both baseInfo and info, so calling it before Init leaves
        /// the cell blank.
        /// </summary>
        public void RefreshUI() {
            if (baseInfo != null && info != null) {
                if (_icon == null) {
                    _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject, _icon);
                }

                _icon.Init(ItemType.Normal, info.definition, true);
                _icon.SetGetNum(info.count);
                _icon.nameLabel = info.definition.name;
                TipsManager.RegisterLongPress("ItemTipsSkin", gameObject, ItemType.Normal, info.definition);
                RefreshSelect();
            }
        }

        /// <summary>
        /// Reads parm and _icon without null checks, so it works only after RefreshUI has run with
        /// a valid info. Example: with curSelect 2, only the cell whose uid is 2 is highlighted;
        /// with curSelect -1, every cell is cleared.
        /// </summary>
        public void RefreshSelect() {
            if (parm.curSelect >= 0) {
                bool target = parm.curSelect == baseInfo.uid;
                _icon.isSelect = target;

            } else {
                _icon.isSelect = false;
            }
        }

        public override void Start() {

        }
    }
}

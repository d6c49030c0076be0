/*
 * Displays one kits entry as an icon with a count.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class GearSharedKitsItem : Hotfix.IGameHotFixItemInterface
    {
        private IconLoad _icon;
        private UILabel _numLabel;
        public override void Awake()
        {
            _icon = this.transform.Find("Icon").AddComponent<IconLoad>();
            _numLabel = this.transform.Find("NumLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// The count is shown as an asterisk followed by num, such as *2; an unknown id leaves the
        /// icon as it was but still updates the count.
        /// </summary>
        public void Init(uint id, int num)
        {
            var kitsDef = GearDefined.GetInstance().GetKitsDef(id);
            if (kitsDef != null)
            {
                _icon.Init(Enums.HotfixAssetChildPath.IconGear, kitsDef.icon);
            }
            _numLabel.text = string.Format("*{0}", num);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}

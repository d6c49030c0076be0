/*
 * Draws one arrow button of a kit choice: SetTex loads the arrow icon on first use, records
 * whether the direction is usable and greys the icon when it isn't, and Select shows or hides the
 * marker.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class GearKitsSelectItemArrow : IGameHotFixItemInterface
    {
        private IconLoad _arrow;
        private GameObject _select;
        /// <summary>
        /// Whether the arrow's target cell exists; the parent item reads it to refuse clicks and to
        /// pick its default choice.
        /// </summary>
        public bool flag;

        public override void Awake()
        {
            _select = transform.Find("Select").gameObject;
        }

        public void SetTex(uint id , bool flag)
        {
            this.flag = flag;
            if (_arrow == null)
            {
                _arrow = transform.Find("Arrow").AddComponent<IconLoad>();
            }
            _arrow.Init(HotfixAssetChildPath.IconGear, id);
            _arrow.SetGray(!flag);
        }

        public void Select(bool flag)
        {
            _select.SetActive(flag);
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

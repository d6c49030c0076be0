/*
 * Shows the detail panel for one fetter definition id. Awake finds the portrait icon, star grid,
 * name label and attribute rows under the panel. Init looks the id up in HeroFetterDefined and
 * fills those widgets, handing the attribute rows to a HeroNexusDetailAttrGroup. Awake must run
 * before Init, because Init uses every field that Awake sets.
 */
using System;
using UnityEngine;
using hot;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 英雄激活页面
    /// </summary>
    class HeroFetterActivePanel:IGameHotFixPanelInterface
    {
        public IconLoad icon;

        public UIGrid stars;

        public HeroNexusDetailAttrGroup attrGroup;

        public UIScrollView attrSv;

        public UILabel nameLabel;

        public override void Awake()
        {
            icon = transform.Find("Bg1/icon").GetOrAddHComponent<IconLoad>();
   
            // The attribute group is a plain object. It binds to the label children already under
            // AttrGrid and never creates rows of its own.
            attrGroup = new HeroNexusDetailAttrGroup();
            attrGroup.Init(transform.Find("AttrSv/AttrGrid"));
            attrSv = transform.Find("AttrSv").GetComponent<UIScrollView>();
            nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            stars = transform.Find("Star").GetComponent<UIGrid>();
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Only a boxed uint is accepted. Any other argument, or an id with no definition,
            // leaves the widgets showing whatever they showed before.
            if (obj != null && obj is uint)
            {
                uint id = Convert.ToUInt32(obj);
                HeroFetterDefiniton definition = HeroFetterDefined.GetInstance().GetDefById(id);
                if(definition!=null)
                {
                    //显示英雄立绘
                    icon.Init(HotfixAssetChildPath.IconFetterBig, definition.icon);
                    nameLabel.text = definition.name;
                    SetStar(definition.quality);
                    //伙伴属性
                    attrGroup.ShowAttr(definition);
                }
            }
        }
        /// <summary>
        /// Shows the first star children of the grid and hides the rest; for example, star 3 on a
        /// grid of five children shows children 0 to 2. A star of 0 hides all of them, and a value
        /// above the child count shows all of them. Reposition then lays out only the visible ones.
        /// </summary>
        public  void SetStar(uint star)
        {
            for (int i = 0; i < stars.transform.childCount; i++)
            {
                stars.transform.GetChild(i).gameObject.SetActive((i<star));
            }
            stars.Reposition();
        }
        public override void OnClose(GameObject button = null)
        {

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

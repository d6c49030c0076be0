/*
 * Displays one furniture slot for a hero: an icon, a name, a row of attribute labels and a button
 * that opens the panel for changing the furniture in that part. The owning group calls Init with
 * the hero, the furniture id and the part, and an id of 0 clears the attribute labels. The icon
 * component is borrowed from the icon cache in OnEnable and returned in OnDisable. Rendering a
 * nonzero id therefore needs the object to be enabled first.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FairArenaFurnitureItem : IGameHotFixItemInterface
    {
        HeroInfo _info;
        uint furnitureId;

        CommonIcon icon;
        UILabel nameLabel;

        List<UILabel> valueLabel;

        GameObject switchBtn;

        uint _part;

        public override void Awake()
        {
            nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();

            switchBtn = transform.Find("changeBtn").gameObject;

            Transform attrTrans = transform.Find("attr");
            // One label is taken per child of attr, in child order, and the attribute strings are
            // assigned to them by index.
            valueLabel = new List<UILabel>();
            for (int i = 0; i < attrTrans.childCount; i++)
            {
                valueLabel.Add(attrTrans.GetChild(i).GetComponent<UILabel>());
            }
        }

        public void Init(HeroInfo info, uint furnitureId, uint part)
        {
            _info = info;
            _part = part;
            this.furnitureId = furnitureId;
            if (furnitureId == 0)
            {
                foreach (UILabel label in valueLabel)
                {
                    label.text = "";
                }
            }
            else
            {
                HomeworldFurnitureInfo furnitureInfo = new HomeworldFurnitureInfo();
                furnitureInfo.id = furnitureId;
                // The furniture is always described at its definition's maximum level, so the icon
                // and the attributes show the fully upgraded values.
                furnitureInfo.level = (uint)furnitureInfo.Def.maxLevel;
                icon.InitFurniture(furnitureInfo);
                nameLabel.text = furnitureInfo.Def.name;
                string[] attrValue = Defined.HomeworldDefined.GetInstance().GetAttrShowArray(furnitureInfo.Def, (int)furnitureInfo.level);
                if (attrValue != null)
                {
                    // Labels are filled up to the shorter of the two lengths, and the loop below
                    // blanks any labels left over. With 3 strings and 5 labels, labels 0-2 get
                    // text and labels 3-4 are cleared. With 6 strings and 5 labels, the sixth
                    // string is dropped and nothing is cleared.
                    for (int i = 0; i < attrValue.Length; i++)
                    {
                        if (valueLabel.Count > i)
                        {
                            valueLabel[i].text = attrValue[i];
                        }
                        else
                        {
                            break;
                        }
                    }
                    for (int i = attrValue.Length; i < valueLabel.Count; i++)
                    {
                        valueLabel[i].text = "";
                    }
                }
                else
                {
                    for (int i = 0; i < valueLabel.Count; i++)
                    {
                        valueLabel[i].text = "";
                    }
                }
            }
        }


        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            if (icon == null)
            {
                // The icon is fetched again on every enable because OnDisable hands it back to the
                // pool and sets the field to null.
                icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, icon);
            }
            UIEventListener.Get(switchBtn).onClick += OnClickSwitchBtn;
        }

        public override void OnDisable()
        {
            if (icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(icon);
                icon = null;
            }
            UIEventListener.Get(switchBtn).onClick -= OnClickSwitchBtn;
        }

        public override void Start()
        {

        }

        void OnClickSwitchBtn(GameObject go)
        {
            // Passes the unit id, this slot's part and the furniture id currently shown (0 when
            // the slot is empty) to the set-item panel.
            UIManager.ShowModule(HotfixUIModuleName.FairHomeworldSetItemPanel, new object[] { _info.unitId, _part, furnitureId });
        }
    }
}

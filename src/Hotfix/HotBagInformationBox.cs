/*
 * Supplies the item initializer for the bag's wrap list. RefreshItem returns a local function that
 * UIWrapContent calls for each cell, with the cell's GameObject and the data index realIndex. The
 * function reads InfoList[realIndex] and either draws an empty slot or fills the cell with the
 * item, frame effects, highlight and click handler. Cells are reused for different indices, so
 * every call resets what an earlier item may have set: the click handler, collider, checkbox and
 * scale.
 */
using UnityEngine;
using Dalnoro.Module;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(BagInformationBox))]
    class HotBagInformationBox
    {
        static wxb.Hotfix __Hotfix_RefreshItem;

        //物品盒子刷新
        [ReplaceFunction]
        static UIWrapContent.OnInitializeItem RefreshItem(BagInformationBox box)
        {
            void onInitializeItem(GameObject go, int wrapIndex, int realIndex)
            {
                // realIndex has to be inside InfoList, and a null entry marks an empty slot.
                BagInformationData infoData = (box._model as BagInformationModel).InfoList[realIndex];
                UITexture item_icon = go.transform.Find("IconTexture").GetComponent<UITexture>();
                Collider col = item_icon.GetComponent<Collider>();
                // The collider is enabled only for single-check mode; the click handlers below
                // switch it on where they bind.
                col.enabled = box._model.signleCheck;
                UICheckbox checkBox = go.transform.Find("IconTexture/CheckBox").GetComponent<UICheckbox>();
                checkBox.gameObject.SetActive(!box._model.hideCheckBox);

                // Clearing the handler first keeps a reused cell from firing the previous item's
                // click.
                UIEventListener.Get(item_icon.gameObject).onClick = null;
                if (infoData == null)
                {
                    // An empty slot gets the slot texture chosen by isHock, no collider or
                    // checkbox, a tip and count of 0, the default frame and a border. It returns
                    // before any item drawing.
                    item_icon.mainTexture = box.GetSlotTexture(box._model.isHock);

                    col.enabled = false;
                    checkBox.gameObject.SetActive(false);
                    box._iconUtil.SetTipText(item_icon.gameObject, 0);
                    box._iconUtil.SetDefaultFrame(item_icon.transform.Find("Frame").GetComponent<UITexture>());
                    box._iconUtil.SetColorBorder(item_icon.transform.Find("LabelBG/BgDiTexture").GetComponent<UITexture>(), item_icon.GetComponent<UISprite>(), 1);
                    box._iconUtil.SetItemLabelNum(item_icon.transform.Find("LabelBG/Label").GetComponent<UILabel>(), 0);
                    return;
                }
                box.SetItem(infoData.itemInfo, item_icon, checkBox);

                UITexture ttxTexture = null;
                UISprite ttxSprite = null;
                UITexture addFrame = null;
                UITexture frame = null;
                Transform cellTransform = item_icon.gameObject.transform.Find("Frame/CELL");
                Transform texstrTrans= item_icon.gameObject.transform.Find("Frame/TTX");
                if (cellTransform != null)
                {
                    CELL iconCell = cellTransform.GetComponent<CELL>();
                    if (iconCell == null)
                        iconCell = cellTransform.gameObject.AddComponent<CELL>();
                    // The CELL component is added when the prefab lacks it, then set to stage -1.
                    iconCell.SetStage(-1);
                }
                if (texstrTrans != null)
                {
                    box._iconUtil.IconComponentParse(texstrTrans.gameObject, ref ttxTexture, ref ttxSprite, ref addFrame);
                    // For an item with an effect, the TTX material is loaded, passing whether the
                    // frame's parent sits right of and above its origin; otherwise the TTX texture
                    // is unloaded. Without Frame/TTX, the TTX child directly under the icon is
                    // unloaded instead.
                    if (infoData.itemInfo.itemInfo.effect != null)
                    {
                        box._iconUtil.LoadTexstrMaterial(ttxSprite.gameObject, (texstrTrans.parent.transform.localPosition.x > 0), (texstrTrans.parent.transform.localPosition.y > 0), infoData.itemInfo.itemInfo, null);
                    }
                    else
                    {
                        box._iconUtil.UnLoadTexstr(ttxTexture.gameObject);
                    }
                }
                else
                {
                    box._iconUtil.UnLoadTexstr(item_icon.transform.Find("TTX").gameObject);
                }
                // Scale is set back to one for every item.
                item_icon.transform.localScale = Vector3.one;
                frame = item_icon.transform.Find("Frame").GetComponent<UITexture>();

                UITexture highLightTexture = item_icon.transform.Find("CELL_High").GetComponent<UITexture>();
                // ShowHighLight marks the item against the icon util's use_list through the
                // CELL_High texture.
                box._iconUtil.ShowHighLight(frame, box._iconUtil.use_list, infoData.itemInfo.itemInfo.info, ref highLightTexture);
                // Resonance mode overrides the normal icon click and switches the collider on for it.
                if (box.gongmingBool == true)
                {
                    col.enabled = true;
                    UIEventListener.Get(item_icon.gameObject).onClick = box.ClickGongMing;
                    return;
                }
                // IconClick is bound only outside single-check mode, where the collider is
                // switched on so the icon can receive the click.
                if (col.enabled == false)
                {
                    col.enabled = true;
                    UIEventListener.Get(item_icon.gameObject).onClick = box.IconClick;
                }
            }
            return onInitializeItem;
        }
    }
}

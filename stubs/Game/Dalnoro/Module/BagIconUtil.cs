// Stand-in for the client's bag icon helper (BagInformationBox._iconUtil): sets a cell's labels and finds its parts; frames, borders and materials are drawing and do nothing.
// Left empty: SetDefaultFrame, SetColorBorder, UnLoadTexstr (drawing of an icon's frame, border and texture).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BagIconUtil
    {
        // Uids of the items in use, whose cells are highlighted.
        public List<uint> use_list = new List<uint>();

        public void SetTipText(GameObject go, long num)
        {
            UILabel label = go.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = num > 0 ? num.ToString() : string.Empty;
            }
        }

        public void SetDefaultFrame(UITexture frame)
        {
        }

        public void SetColorBorder(UITexture border, UISprite sprite, int quality)
        {
        }

        public void SetItemLabelNum(UILabel label, long num)
        {
            label.text = num > 0 ? num.ToString() : string.Empty;
        }

        public void IconComponentParse(GameObject go, ref UITexture texture, ref UISprite sprite, ref UITexture addFrame)
        {
            texture = go.GetComponent<UITexture>();
            sprite = go.GetComponent<UISprite>();
            Transform frame = go.transform.Find("AddFrame");
            addFrame = frame != null ? frame.GetComponent<UITexture>() : null;
        }

        public void LoadTexstrMaterial(GameObject go, bool right, bool up, BagItemIconInfo info, Action onLoaded)
        {
            onLoaded?.Invoke();
        }

        public void UnLoadTexstr(GameObject go)
        {
        }

        public void ShowHighLight(UITexture frame, List<uint> useList, ItemInfo info, ref UITexture highLight)
        {
            if (highLight != null)
            {
                highLight.gameObject.SetActive(info != null && useList != null && useList.Contains(info.useUid));
            }
        }
    }
}

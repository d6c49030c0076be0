// Stand-in for the client's UI component BagInformationBox: kept to what the hot-fix uses. Init keeps the model of the box
// it is given.
// Left empty: RefreshItem (src's patch replaces it whole); GetSlotTexture, SetItem (drawing of a slot's texture, icon and check box).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class BagInformationBox : MonoBehaviour
    {
        public virtual UIWrapContent.OnInitializeItem RefreshItem()
        {
            return default;
        }

        public BagIconUtil _iconUtil = new BagIconUtil();
        public BagInformationModel _model;
        public GameObject BagInformationBoxItem;
        public UIEventListener.VoidDelegate ClickGongMing;
        public bool gongmingBool;
        public UIEventListener.VoidDelegate IconClick;

        public Texture GetSlotTexture(object p1)
        {
            return default;
        }

        public void SetItem(object p1, UITexture p2, UICheckbox p3)
        {
        }

        public void Init(object p1)
        {
            BagInformationModel model = p1 as BagInformationModel;
            if (model != null)
            {
                _model = model;
            }
        }
    }
}

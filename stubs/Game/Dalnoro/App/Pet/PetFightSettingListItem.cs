// Stand-in for the client's UI component PetFightSettingListItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (src's patches replace them and do not call them).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Pet
{
    public class PetFightSettingListItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public PetInfo Info;
        public bool isSelect;

        public Action<PetFightSettingListItem> OnHandleItemFunc;

        private object _icon;
    }
}

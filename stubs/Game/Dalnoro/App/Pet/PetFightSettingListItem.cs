// Stand-in for the client's UI component PetFightSettingListItem: kept to what the hot-fix uses.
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

        public uint Info;
        public bool isSelect;

        public void OnHandleItemFunc(PetFightSettingListItem p1)
        {
        }

        private object _icon;
    }
}

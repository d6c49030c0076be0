// Stand-in for the client's UI component GuildCreateItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildCreateItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }
    }
}

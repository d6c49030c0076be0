// Stand-in for the client's UI component GuildMedalItem: kept to what the hot-fix uses.
// Left empty: IsHide (drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Guild
{
    public class GuildMedalItem : MonoBehaviour
    {
        // The medal the item shows.
        public virtual void Init(uint id)
        {
            this.id = id;
        }

        public uint id;

        public void IsHide(bool p1)
        {
        }
    }
}

// Stand-in for the client's UI component GuildMedalItem: kept to what the hot-fix uses.
// Left empty: IsHide (drawing); Init (drawing; src's patches call the original and read nothing it sets).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Guild
{
    public class GuildMedalItem : MonoBehaviour
    {
        public virtual void Init(uint id)
        {
        }

        public uint id;

        public void IsHide(bool p1)
        {
        }
    }
}

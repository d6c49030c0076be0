// Stand-in for the client's UI component GuildHuntAwardItem: kept to what the hot-fix uses.
// Left empty: Init (drawing of the award).
using System;
using System.Collections.Generic;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildHuntAwardItem : MonoBehaviour
    {
        public void Init(AwardInfoDefinition p1)
        {
        }
    }
}

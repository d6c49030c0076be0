// Stand-in for the client's UI component GetBagWayItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GetBagWayItem : MonoBehaviour
    {
    }
}

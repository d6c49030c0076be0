// Stand-in for the client's UI component CountenanceSelectItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class CountenanceSelectItem : MonoBehaviour
    {
    }
}

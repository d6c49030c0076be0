// Stand-in for the client's TwoDragScrollView: a drag handler that passes a drag on to the scroll view it belongs to.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Mount
{
    public class TwoDragScrollView : MonoBehaviour
    {
    }
}

// Stand-in for the client's UI component ChatCountenanceItem: kept to what the hot-fix uses.
// Left empty: Init (drawing; src's patches call the original and read nothing it sets).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Defined
{
    public class ChatCountenanceItem : MonoBehaviour
    {
        public virtual void Init(uint id, int size)
        {
        }
    }
}

// Stand-in for the client's GeneralLoopItem: a looping-list cell showing one entry of type T.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class GeneralLoopItem<T> : MonoBehaviour
    {
        public T Info;
    }
}

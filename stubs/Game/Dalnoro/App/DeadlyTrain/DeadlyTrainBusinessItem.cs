// Stand-in for the client's UI component DeadlyTrainBusinessItem: kept to what the hot-fix uses.
// Left empty: OnDestroy, OnItemClick (src's patches replace them whole); RefreshUI (draws the row on screen; src's
// patch reads only its own toggle after it).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.DeadlyTrain
{
    public class DeadlyTrainBusinessItem : MonoBehaviour
    {
        public virtual void OnDestroy()
        {
        }

        public virtual void RefreshUI()
        {
        }

        public virtual void OnItemClick(GameObject go)
        {
        }

        public DeadlyTrainBusinessInfo Info;
    }
}

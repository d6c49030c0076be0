// Stand-in for the client's UI component TreviTurntableLotteryItem: kept to what the hot-fix uses.
// Left empty: DispatchIconChangeGray (no listener in src: the client's views listen); Init (drawing; src's patches call the original and read nothing it sets).
using System;
using System.Collections.Generic;
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.Defined
{
    public class TreviTurntableLotteryItem : MonoBehaviour
    {
        public virtual void Init(TreviGroupDefinition info, TreviTableInfo tableInfo)
        {
        }

        public void DispatchIconChangeGray()
        {
        }

        private TreviTableInfo _tableInfo;
    }
}

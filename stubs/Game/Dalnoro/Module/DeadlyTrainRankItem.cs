// Stand-in for the client's UI component DeadlyTrainRankItem: kept to what the hot-fix uses.
// Left empty: Init (drawing of the rank row).
using System;
using System.Collections.Generic;
using Dalnoro.App.Rank;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DeadlyTrainRankItem : MonoBehaviour
    {
        public void Init(RankInfo p1)
        {
        }
    }
}

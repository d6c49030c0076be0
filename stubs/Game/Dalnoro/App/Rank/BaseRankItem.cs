// Stand-in for the client's UI component BaseRankItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.App.Rank
{
    public class BaseRankItem : MonoBehaviour
    {
    }
}

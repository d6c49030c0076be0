// Stand-in for the client's UI component ArtifactInscriptionItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArtifactInscriptionItem : MonoBehaviour
    {
        public uint info;

        public void SetSelect(bool p1)
        {
        }
    }
}

// Stand-in for Spine.Unity.AtlasAsset: a texture atlas and the materials that draw it.
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAsset : UnityEngine.Object
    {
        public Material[] materials = new Material[0];
    }
}

// Stand-in for Spine.Unity.SkeletonRenderer: holds a skeleton built from its data asset (draws nothing).
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;

        private Skeleton m_Skeleton;
        private readonly Dictionary<Material, Material> m_CustomMaterialOverride = new Dictionary<Material, Material>();

        public Skeleton skeleton
        {
            get
            {
                if (m_Skeleton == null)
                {
                    // A missing data asset is replaced by a new one here, whereas spine-unity's
                    // renderer leaves the skeleton null.
                    if (ReferenceEquals(skeletonDataAsset, null))
                    {
                        skeletonDataAsset = new SkeletonDataAsset();
                    }
                    m_Skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(true));
                    if (!string.IsNullOrEmpty(initialSkinName))
                    {
                        m_Skeleton.SetSkin(initialSkinName);
                    }
                }
                return m_Skeleton;
            }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        public Dictionary<Material, Material> CustomMaterialOverride
        {
            get { return m_CustomMaterialOverride; }
        }
    }
}

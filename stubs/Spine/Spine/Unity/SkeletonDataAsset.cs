// Stand-in for Spine.Unity.SkeletonDataAsset: the asset holding a skeleton's data and atlases.
namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public AtlasAsset[] atlasAssets = new AtlasAsset[0];

        private SkeletonData m_Data = new SkeletonData();

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return m_Data;
        }
    }
}

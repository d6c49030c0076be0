namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Animation states a model preview is started in.
    /// </summary>
    public static class HotfixAssetPreviewConstants
    {
        public const string ANIM_IDLE = "idle";
    }
}

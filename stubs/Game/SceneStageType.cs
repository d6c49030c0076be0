// Stand-in for the client's SceneStageType enum: the members the hot-fix names.
public enum SceneStageType
{
    Ordeal
}

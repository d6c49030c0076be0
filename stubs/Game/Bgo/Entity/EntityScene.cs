// Stand-in for the client's Bgo.Entity.EntityScene: the scene codes, compared with SceneManager.currentType.
namespace Bgo.Entity
{
    public static class EntityScene
    {
        public const int BATTLE = SceneType.FIGHT;
    }
}

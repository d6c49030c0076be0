// Stand-in for the client's SceneDefinition: a scene's definition (fight scenes are one kind).
namespace Dalnoro.App.Scene
{
    public class SceneDefinition
    {
    }
}

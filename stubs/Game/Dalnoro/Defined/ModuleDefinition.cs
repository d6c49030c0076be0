// Stand-in for the client's module definition: patched by the hot-fix, read by nothing here.
namespace Dalnoro.Defined
{
    public class ModuleDefinition
    {
    }
}

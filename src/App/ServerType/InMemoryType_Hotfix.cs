using Dalnoro.Hotfix;

namespace Dalnoro.App.ServerType
{
}

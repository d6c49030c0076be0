// Stand-in for the client's AttributeName: the attribute names that artifacts give outside fights
// (the client's own list is not here: the host or a test fills notFightArtifactTypes).
using System.Collections.Generic;

namespace Dalnoro.App
{
    public class AttributeName
    {
        public static readonly List<string> notFightArtifactTypes = new List<string>();

        public static bool isNotFightArtifact(string type)
        {
            return type != null && notFightArtifactTypes.Contains(type);
        }
    }
}

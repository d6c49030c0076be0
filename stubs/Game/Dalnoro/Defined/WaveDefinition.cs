// Stand-in for the client's fight wave definition: the spawners of one wave.
using System.Collections.Generic;

namespace Dalnoro.Defined
{
    public class WaveDefinition
    {
        public UnitSpawnerDefinition[] spawnerList = new UnitSpawnerDefinition[0];
    }
}

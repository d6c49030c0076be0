// Stand-in for the client's GuildCampHeroSelectList: holds the fields the hot-fix reads.
// Left empty: UpdateAllItem (drawing: redraws the rows).
using UnityEngine;

namespace Dalnoro.App.Property
{
    public class GuildCampHeroSelectList : MonoBehaviour
    {
        public void UpdateAllItem()
        { }
    }
}

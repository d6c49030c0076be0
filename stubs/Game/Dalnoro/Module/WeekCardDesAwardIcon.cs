// Stand-in for the client's WeekCardDesAwardIcon: a UI component; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: Init (drawing the award's icon; src's patch sets the label it reads itself).
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class WeekCardDesAwardIcon : MonoBehaviour
    {
        private UILabel _numLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(AwardInfoDefinition def)
        {
        }
    }
}

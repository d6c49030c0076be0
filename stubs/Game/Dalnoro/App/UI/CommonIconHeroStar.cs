// Stand-in for the client's CommonIconHeroStar: the row of stars of a hero icon; it keeps the count and the anchor.
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class CommonIconHeroStar : MonoBehaviour
    {
        private UIGrid _grid;

        public int star;
        public UIWidget.Pivot pivot = UIWidget.Pivot.Center;

        public void Init(int star)
        {
            this.star = star;
        }

        public void SetAnchor(UIWidget.Pivot pivot)
        {
            this.pivot = pivot;
        }
    }
}

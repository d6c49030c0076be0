// Stand-in for the client's Widget: a UI widget, with the anchors a widget is shown at; UIManager.ShowWidget hands it its data.
// Left empty: Init (a virtual member each widget overrides: base default).
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class Widget : MonoBehaviour
    {
        public static class AnchorType
        {
            public const string CENTER = "c";
        }

        public virtual void Init(object data)
        {
        }
    }
}

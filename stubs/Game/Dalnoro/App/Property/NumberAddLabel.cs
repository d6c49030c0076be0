// Stand-in for the client's rolling number label: shows a value's text (the roll is not animated).
using UnityEngine;

namespace Dalnoro.App.Property
{
    public class NumberAddLabel : MonoBehaviour
    {
        public string text;
        public double value;
        public string format = "{0}";

        public void SetLabel(string text, double value, bool isLevelUp, string format = "{0}")
        {
            this.text = text;
            this.value = value;
            this.format = format;
            UILabel label = GetComponent<UILabel>();
            if (label != null)
            {
                label.text = text;
            }
        }
    }
}

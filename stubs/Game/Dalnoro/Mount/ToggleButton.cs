// Stand-in for the client's ToggleButton: a button that keeps an on/off state; its clicks are its panel's, which flips it
// (src's panels set `selected` or call Toggle on their own click).
using System;
using UnityEngine;

namespace Dalnoro.Mount
{
    public class ToggleButton : MonoBehaviour
    {
        private bool _selected;

        public bool selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        public void Toggle()
        {
            selected = !selected;
        }
    }
}

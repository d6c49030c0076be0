// Stand-in for the client's ToggleButton: a button that keeps an on/off state and flips it when clicked.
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

        private void Awake()
        {
            UIEventListener.Get(gameObject).onClick += go => Toggle();
        }

        public void Toggle()
        {
            selected = !selected;
        }
    }
}

// Stand-in for the client's TextNotifyHandler: a plain class; its patched methods have plain bodies.
// Left empty: Initialize, OnLoginNotifyComplete, OnTextNotifyComplete, ShowModuleNotifyPanel (src's patches replace them whole).
using System;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class TextNotifyHandler
    {
        // The announcement last shown is kept in the player's prefs under this key (the stand-in's own name).
        private const string TextNotifyKey = "App.TextNotify";

        private DateTime _textNotifyTime;

        public void Initialize(string str)
        {
        }

        public void OnLoginNotifyComplete(string data)
        {
        }

        public void OnTextNotifyComplete(string data)
        {
        }

        public void ShowModuleNotifyPanel(bool isTips)
        {
        }

        private void WriteTextNotify(string arg0)
        {
            PlayerPrefs.SetString(TextNotifyKey, arg0);
        }

        private string ReadTextNotify()
        {
            return PlayerPrefs.GetString(TextNotifyKey, null);
        }

        public bool isNotify;
        public bool isAutomaticNotify;
        public string txtNotify;
    }
}

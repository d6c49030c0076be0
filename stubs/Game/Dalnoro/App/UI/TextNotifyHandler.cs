// Stand-in for the client's TextNotifyHandler: a plain class; its patched methods have plain bodies.
using System;

namespace Dalnoro.App.UI
{
    public class TextNotifyHandler
    {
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
        }

        private void ReadTextNotify()
        {
        }

        public bool isNotify;
        public bool isAutomaticNotify;
        public string txtNotify;
    }
}

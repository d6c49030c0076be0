// Stand-in for the client's notify registration: which notify type shows a red dot on which object, and where.
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.App.Notify
{
    public class NotifyInfo
    {
        public int type;
        public object id;
        public GameObject attachObject;
        public int offsetX;
        public int offsetY;
        public int addOrder;

        // Shows the red-dot widget widgetName of the notify type on target, kept under key, as the client's notify widget does
        // (the panels' own AddRedPoint/ShowRedNotify, which src reaches by name, come here).
        public static void Show(string widgetName, string key, GameObject target, int type, int x, int y)
        {
            UIManager.ShowWidget(widgetName, key, new NotifyInfo { attachObject = target, type = type, offsetX = x, offsetY = y });
        }
    }
}

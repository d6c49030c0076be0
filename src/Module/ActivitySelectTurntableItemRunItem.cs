/*
 * Holds one turntable slot: its transform, background texture, shown definition and a pooled icon,
 * which OnDisable returns to the pool cache while clearing the definition.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class ActivitySelectTurntableItemRunItem
    {
        public CommonIcon icon;

        public Transform tf;

        public ActivitySelectTurntableDefintion def;

        public UITexture texture;

        public void OnDisable()
        {
            def = null;
            if (icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(icon, true);
                icon = null;
            }
        }
    }
}

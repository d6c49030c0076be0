/*
 * Base item-info type whose DataId logs an error and returns 0 unless overridden.
 */
using UnityEngine;

namespace Dalnoro.Module
{
    public class ILoopItemInfoInHotfix
    {
        public virtual uint DataId()
        {
            Debug.LogError("该方法必须重写");
            return 0;
        }
    }
}

// Stand-in for the client's UIData: named numbers stored on a UI object.
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Mount
{
    public class UIData : MonoBehaviour
    {
        public List<UIDataInfo> _dateList = new List<UIDataInfo>();

        public float GetValueByKey(string key, float defaultValue)
        {
            UIDataInfo info = _dateList.Find(p => p.key == key);
            return info != null ? info.value : defaultValue;
        }

        public static float GetValue(Transform t, string key, float defaultValue)
        {
            UIData data = t != null ? t.GetComponent<UIData>() : null;
            return data != null ? data.GetValueByKey(key, defaultValue) : defaultValue;
        }
    }
}

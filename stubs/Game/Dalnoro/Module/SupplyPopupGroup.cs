// Stand-in for the client's supply popup group: the supply item it shows; nothing is drawn.
// Left empty: Awake, OnEnable, OnDisable (src's patches replace them whole).
using Dalnoro.App.Activity;
using UnityEngine;

namespace Dalnoro.Module
{
    public class SupplyPopupGroup : MonoBehaviour
    {
        public ActivitySupplyDataItem data;

        private void Awake()
        {
        }

        public void Init(ActivitySupplyDataItem obj)
        {
            data = obj;
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }
    }
}

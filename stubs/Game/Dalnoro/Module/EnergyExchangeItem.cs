// Stand-in for the client's UI component EnergyExchangeItem: kept to what the hot-fix uses.
// While shown, the item hears the energy exchanges made (EnergyExchangeManager.OnExchangeEvent).
// Left empty: OnExchangeSuccess (src's patch replaces it whole); SetBtnState (drawing).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.EnergyExchange;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class EnergyExchangeItem : MonoBehaviour
    {
        private void OnEnable()
        {
            EnergyExchangeManager.OnExchangeEvent += OnExchangeSuccess;
        }

        private void OnDisable()
        {
            EnergyExchangeManager.OnExchangeEvent -= OnExchangeSuccess;
        }

        public virtual void OnExchangeSuccess(App.EnergyExchange.EnergyExchangeType type)
        {
        }

        public virtual void SetBtnState()
        {
        }

        public EnergyExchangeItemInfo Info;
    }
}

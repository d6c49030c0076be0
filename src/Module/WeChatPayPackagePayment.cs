/*
 * Lets the player pick a payment method for an award. Awake collects the grid's children as
 * buttons. Init stores the award id, hides all the buttons and shows each one named after a pay
 * type flag the channel supports. A click sends the payment with the matching SDK type and hides
 * the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class WeChatPayPackagePayment : IGameHotFixPanelInterface
    {
        private UIGrid _grid = null;

        /// <summary>
        /// Filled once in Awake; children added later get no click handler.
        /// </summary>
        private List<GameObject> _buttonList = new List<GameObject>();

        private uint _awardId;

        public override void Awake()
        {
            _grid = transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < _grid.transform.childCount; i++)
            {
                _buttonList.Add(_grid.transform.GetChild(i).gameObject);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // obj must be a boxed uint; the unboxing cast throws on null or on any other type.
            _awardId = (uint)obj;
            
            NGUITools.SetActiveChildren(_grid.gameObject, false);

            int payType = HotChannelManager.HotfixGetPayType();
            List<int> list = HotfixPayType.GetList();
            for (int i = 0; i < list.Count; i++)
            {
                int value = list[i];
                // Every bit of the flag must be set in payType: with payType 6, value 2 is shown
                // and value 1 is not.
                if ((value & payType) == value)
                {
                    GameObject go = _buttonList.Find(p => p.name == value.ToString());
                    if (go != null)
                    {
                        go.SetActive(true);
                    }
                }
            }
        }

        private void OnClickButton(GameObject go)
        {
            int val = 0;
            // A child whose name is not an integer is ignored.
            if (int.TryParse(go.name,out val))
            {
                int payType = HotfixPayType.GetSdkType(val);
                HotChannelManager.HotfixPaySend(_awardId, payType);

                UIManager.HideModule("WeChatPayPackagePayment");
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            for (int i = 0; i < _buttonList.Count; i++)
            {
                UIEventListener.Get(_buttonList[i]).onClick -= this.OnClickButton;
            }
        }

        public override void OnEnable()
        {
            for (int i = 0; i < _buttonList.Count; i++)
            {
                UIEventListener.Get(_buttonList[i]).onClick += this.OnClickButton;
            }
        }

        public override void Start()
        {
        }
    }
}

/*
 * Composes a three-part floating-bottle message and sends the chosen text ids to the manager for
 * the current mode. Awake binds a FloatingBottleSendItem to each child of Grid, and Init gives
 * each slot its position and text definition 1. Clicking a slot opens FloatingBottleSelectPanel
 * with an AlertInfo carrying that slot's index, and the confirm callback updates the slot. The
 * send button joins the ids with commas and posts them. The panel hides itself when either manager
 * raises OnFloatingSend.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class FloatingBottleSendItem : IGameHotFixItemInterface
    {
        public SnowZoneTextDefinition def;

        /// <summary>
        /// The slot position selects which phrase field is shown: 0 uses des1, 1 uses des2 and 2
        /// uses des3. Any other position shows nothing new.
        /// </summary>
        private int _index;
        private UILabel _desLabel;
        private GameObject _buttonLabel;

        /// <summary>
        /// Created on the first click and reused afterwards. Its confirm handler is removed in
        /// OnDisable.
        /// </summary>
        AlertInfo _alertInfo;
        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _buttonLabel = transform.Find("ButtonLabel").gameObject;
        }
        public void Init(int index, SnowZoneTextDefinition def)
        {

            _index = index;
            RefreshUI(def);
        }

        void RefreshUI(SnowZoneTextDefinition def)
        {
            this.def = def;
            switch (_index)
            {
                case 0:
                    _desLabel.text = string.Format(LangDefined.GetText("[714028][c]吾自[4ca108][c]{0}[714028][c]来"), this.def.des1);
                    break;
                case 1:
                    _desLabel.text = string.Format(LangDefined.GetText("[714028][c]增您[4ca108][c]{0}[714028][c]念力"), this.def.des2);
                    break;
                case 2:
                    _desLabel.text = string.Format(LangDefined.GetText("[714028][c]愿萌主今日[4ca108][c]{0}[714028][c]"), this.def.des3);
                    break;
                default:
                    break;
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_buttonLabel).onClick -= OnButtonClick;
            if(_alertInfo != null)
            {
                _alertInfo.OnConfirm -= OnConfirm;
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_buttonLabel).onClick += OnButtonClick;
        }

        void OnButtonClick(GameObject go)
        {
            if(_alertInfo == null)
            {
                _alertInfo = new AlertInfo();
            }
            _alertInfo.extraData = _index;
            // Removing before adding keeps a single confirm subscription across repeated clicks.
            _alertInfo.OnConfirm -= OnConfirm;
            _alertInfo.OnConfirm += OnConfirm;
            UIManager.ShowModule("FloatingBottleSelectPanel", _alertInfo);
        }

        /// <summary>
        /// Expects object[] {int slot index, SnowZoneTextDefinition} from the select panel. It
        /// applies the definition only when the index matches this slot.
        /// </summary>
        void OnConfirm(object obj)
        {
            var arr = obj as object[];
            var index = (int)arr[0];
            if(_index == index)
            {
                var def = arr[1] as SnowZoneTextDefinition;
                RefreshUI(def);
            }
        }
        public override void Start()
        {
        }

       
    }
    public class FloatingBottleSendPanel : IGameHotFixPanelInterface
    {
        private GameObject _sendButton;

        List<FloatingBottleSendItem> _itemList = new List<FloatingBottleSendItem>();
        private byte _uiType;
        public override void Awake()
        {
            _sendButton = transform.Find("SendButton").gameObject;
            var grid = transform.Find("Grid");
            // One slot per existing child, so the order of the children sets each slot's index.
            for(int i = 0;i < grid.childCount; i++)
            {
                var hotfix = grid.GetChild(i).AddComponent<HotfixItem>();
                hotfix.InitWithHotfixName(typeof(FloatingBottleSendItem).Name);
                var item = hotfix.panel as FloatingBottleSendItem;
                _itemList.Add(item);
            }
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // A non-byte argument keeps the previous mode. Any value other than ModeType_Snow
            // posts to SandGreenManager.
            if(obj is byte)
            {
                _uiType = (byte)obj;
            }
            var dict = SnowZoneDefined.GetInstance();
            // Every slot starts on text definition 1, so a slot the user never changed sends that
            // definition's id.
            var def = dict.GetTextDef(1);
            for(int i = 0; i< _itemList.Count; i++)
            {
                _itemList[i].Init(i, def);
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
            UIEventListener.Get(_sendButton).onClick -= OnSendClick;
            // Both managers are unsubscribed, matching OnEnable, where a send from either manager
            // closes this panel.
            SnowZoneManager.OnFloatingSend -= OnFloatingSend;
            SandGreenManager.OnFloatingSend -= OnFloatingSend;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_sendButton).onClick += OnSendClick;
            SnowZoneManager.OnFloatingSend += OnFloatingSend;
            SandGreenManager.OnFloatingSend += OnFloatingSend;
        }

        void OnFloatingSend()
        {
            UIManager.HideModule("FloatingBottleSendPanel");
        }
        /// <summary>
        /// For definition ids 1, 5 and 9, this builds "1,5,9", the comma-separated form that
        /// FloatingBottlePanel splits. The string is empty only when there are no slots.
        /// </summary>
        void OnSendClick(GameObject go)
        {
            var idsText = string.Empty;
            for(int i = 0;i< _itemList.Count; i++)
            {
                if(i != 0)
                {
                    idsText += "," + _itemList[i].def.id.ToString();
                }
                else
                {
                    idsText += _itemList[i].def.id.ToString();
                }
            }
            if (!string.IsNullOrEmpty(idsText))
            {
                if(_uiType == SnowZonePanel.ModeType_Snow)
                {
                 
                    SnowZoneManager.ReqFloatingSend(idsText);

                }
                else
                {
                    SandGreenManager.ReqFloatingSend(idsText);
                }
            }
        }

        public override void Start()
        {
        }
    }
}

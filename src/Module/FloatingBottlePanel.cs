/*
 * Shows a floating-bottle message for either the snow-zone mode or the sand-green mode, with the
 * sender's name, an add-friend button and a send button. Init takes the mode as a byte and reads
 * floatingInfo from the matching manager. It builds the three-part message from text ids in that
 * info, or from text definition 1 when there is no info. The send button is visible only while the
 * mode's send count is below its configured limit, and it is rechecked whenever either manager
 * raises OnFloatingSend.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.SnowZone;
using Dalnoro.App.Friends;
using Dalnoro.App.UI;
using Dalnoro.Defined;
namespace Dalnoro.Module
{
    public class FloatingBottlePanel : IGameHotFixPanelInterface
    {

        private UILabel _desLabel;
        private UILabel _userLabel;
        private GameObject _addButton;
        private GameObject _sendButton;

        private FloatingBottleInfo _info;

        /// <summary>
        /// Any value other than SnowZonePanel.ModeType_Snow is treated as sand-green. The value
        /// stays 0 until a byte is passed, and a non-byte argument to Init keeps the previous mode.
        /// </summary>
        private byte _uiType;
        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _userLabel = transform.Find("UserLabel").GetComponent<UILabel>();
            _addButton = transform.Find("AddButton").gameObject;
            _sendButton = transform.Find("SendButton").gameObject;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            if(obj is byte)
            {
                _uiType = (byte)obj;
            }
            if(_uiType == SnowZonePanel.ModeType_Snow)
            {
                _info = SnowZoneManager.floatingInfo;
            }
            else
            {
                _info = SandGreenManager.floatingInfo;
            }
            if(_info != null)
            {
                // _info.text is a comma-separated id list. For example, "4,4,7" becomes [4,4,7].
                // Without exactly three ids, the description label keeps whatever text it already
                // had.
                var textIds = StringExtend.ToUintArray(_info.text,',');
                if(textIds != null && textIds.Length == 3)
                {
                    var firstDef = SnowZoneDefined.GetInstance().GetTextDef(textIds[0]);
                    // Repeated ids reuse definitions already looked up. With [4,4,7], the second
                    // reuses the first and only the third needs a new lookup.
                    var secondDef = textIds[0] == textIds[1] ? firstDef : SnowZoneDefined.GetInstance().GetTextDef(textIds[1]);
                    var thirdDef = textIds[0] == textIds[2] ? firstDef : (textIds[1] == textIds[2] ? secondDef : SnowZoneDefined.GetInstance().GetTextDef(textIds[2]));
                    // Each part of the message takes a different field: des1 of the first
                    // definition, des2 of the second and des3 of the third.
                    _desLabel.text = string.Format(LangDefined.GetText("[714028][c]吾自[4ca108][c]{0}[714028][c]来,\n[714028][c]增您[4ca108][c]{1}[714028][c]念力!\n[714028][c]愿萌主今日[4ca108][c]{2}[714028][c]!"),
                        firstDef.des1, secondDef.des2, thirdDef.des3);
                }
                _userLabel.text = _info.userName;
                // A userId of 0 hides the add button. Otherwise the button shows only when the
                // sender is not already in the friend list.
                if (_info.userId != 0)
                {
                    if (FriendsManager.IsExist(_info.userId))
                    {
                        _addButton.SetActive(false);
                    }
                    else
                    {
                        _addButton.SetActive(true);
                    }
                }
                else
                {
                    _addButton.SetActive(false);
                }
            }
            else
            {
                // With no info, all three parts come from text definition 1, the user name is
                // blank and adding a friend is not offered.
                var def = SnowZoneDefined.GetInstance().GetTextDef(1);
                _desLabel.text = string.Format(LangDefined.GetText("[714028][c]吾自[4ca108][c]{0}[714028][c]来,\n[714028][c]增您[4ca108][c]{1}[714028][c]念力!\n[714028][c]愿萌主今日[4ca108][c]{2}[714028][c]!"), 
                    def.des1, def.des2, def.des3);
                _userLabel.text = string.Empty;
                _addButton.SetActive(false);
            }
            // Sets the send button's initial visibility for the current mode.
            OnFloatingSend();
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_addButton).onClick -= OnAddClick;
            UIEventListener.Get(_sendButton).onClick -= OnSendClick;
            // Both managers are subscribed regardless of mode. The handler decides what to do by
            // reading _uiType.
            SandGreenManager.OnFloatingSend -= OnFloatingSend;
            SnowZoneManager.OnFloatingSend -= OnFloatingSend;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_addButton).onClick += OnAddClick;
            UIEventListener.Get(_sendButton).onClick += OnSendClick;
            SandGreenManager.OnFloatingSend += OnFloatingSend;
            SnowZoneManager.OnFloatingSend += OnFloatingSend;
        }

        void OnFloatingSend()
        {
            if(_uiType == SnowZonePanel.ModeType_Snow)
            {
                // Each mode has its own limit. With a limit of 3, a count of 2 shows the button
                // and a count of 3 hides it.
                _sendButton.SetActive(SnowZoneManager.floatingTimes < HotProjectDefined.floatingTimes);
            }
            else
            {
                _sendButton.SetActive(SandGreenManager.floatingTimes < HotProjectDefined.floatingTimes2);
            }
        }
        
        /// <summary>
        /// Rechecks the limit at click time, then opens the send panel with the current mode so it
        /// posts to the same manager.
        /// </summary>
        void OnSendClick(GameObject go)
        {
            if (_uiType == SnowZonePanel.ModeType_Snow)
            {
                if (SnowZoneManager.floatingTimes < HotProjectDefined.floatingTimes)
                {
                    UIManager.ShowModule("FloatingBottleSendPanel", _uiType);
                }
            }
            else
            {
                if (SandGreenManager.floatingTimes < HotProjectDefined.floatingTimes2)
                {
                    UIManager.ShowModule("FloatingBottleSendPanel", _uiType);
                }
            }
         
        }

        void OnAddClick(GameObject go)
        {
            // Friendship is checked again at click time. When the friend list is full, a tip is
            // shown and no request is sent.
            if (_info.userId != 0 && !FriendsManager.IsExist(_info.userId))
            {
                if (FriendsManager.IsFriendsFull(true))
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("好友已满,无法添加"));
                    return;
                }
                FriendsManager.ReqAddFriends(_info.userId, true);
            }
        }

        public override void Start()
        {
        }

    }
}

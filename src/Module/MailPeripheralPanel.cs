#if USE_HOTFIX

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Utils;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Enum;
using Dalnoro.App.Misc;
using Dalnoro.App.Property;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    [LuaCallCSharp]
    public class MailPeripheralPanel : IGameHotFixPanelInterface
    {

        public UIInput addressee;
        public UIInput contactNumber;
        public UIInput shippingAddress;
        public GameObject submitBtn;
        public Dalnoro.App.Property.ItemInfo _ItemInfo;

        public GameObject _alertPanel;
        public GameObject _alertbackBtn;
        public GameObject _alertSubmitBtn;
        public UILabel _alertAddressee;
        public UILabel _alertcontactNumber;
        public UILabel _alertshippingAddress;
        public UILabel _alertSubmitLabel;
        public UILabel _desLabel;
        public UISprite _alerSubmitSprite;

        public UITexture _heroTexture;

        private CommonIcon _icon;


        private string msg = "";

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is Dalnoro.App.Property.ItemInfo)
            {
                _ItemInfo = obj as Dalnoro.App.Property.ItemInfo;
                SetBgImg();
                _alertPanel.SetActive(false);

                _desLabel.text = _ItemInfo.definition.des;
            }
            else
            {
                Dalnoro.App.UI.UIManager.HideModule("MailPeripheralPanel");
            }
        }


        public override void OnClose(GameObject button = null)
        {
            
        }
        public override void Awake()
        {
            addressee = this.transform.Find("InputId/InputLabel").GetComponent<UIInput>();
            contactNumber = this.transform.Find("Title/InputLabel").GetComponent<UIInput>();
            shippingAddress = this.transform.Find("InputContent/InputLabel").GetComponent<UIInput>();
            submitBtn = this.transform.Find("SendButton").gameObject;

            _alertPanel = this.transform.Find("MailOkPeripheralPanel").gameObject;
            _alertPanel.GetComponent<UIPanel>().UpdatePanelOrder(1);
            _alertAddressee = this.transform.Find("MailOkPeripheralPanel/InputId/InputLabel").GetComponent<UILabel>();
            _alertcontactNumber = this.transform.Find("MailOkPeripheralPanel/Title/InputLabel").GetComponent<UILabel>();
            _alertshippingAddress = this.transform.Find("MailOkPeripheralPanel/InputContent/Scroll View/InputLabel").GetComponent<UILabel>();
            this.transform.Find("MailOkPeripheralPanel/InputContent/Scroll View").GetComponent<UIPanel>().UpdatePanelOrder(2);
            _alertbackBtn = this.transform.Find("MailOkPeripheralPanel/ModificationBtn").gameObject;
            _alertSubmitBtn = this.transform.Find("MailOkPeripheralPanel/SendButton").gameObject;
            _alertSubmitLabel = _alertSubmitBtn.transform.Find("Label").GetComponent<UILabel>();
            _alerSubmitSprite = _alertSubmitBtn.transform.Find("NormalSprite").GetComponent<UISprite>();

            _heroTexture = this.transform.Find("Person").GetComponent<UITexture>();
            _desLabel = this.transform.Find("desLabel").GetComponent<UILabel>();
        }

        private bool canClick =false;

        private Coroutine _limitCoroutine;

        public IEnumerator sumbitLimit()
        {
            canClick = false;
            _alerSubmitSprite.SetGray(true);
            _alertSubmitLabel.text = Dalnoro.Defined.LangDefined.GetText("确认") + "(3)";
            yield return new WaitForSeconds(1.0f);
            _alertSubmitLabel.text = Dalnoro.Defined.LangDefined.GetText("确认") + "(2)";
            yield return new WaitForSeconds(1.0f);
            _alertSubmitLabel.text = Dalnoro.Defined.LangDefined.GetText("确认") + "(1)";
            yield return new WaitForSeconds(1.0f);
            _alertSubmitLabel.text = Dalnoro.Defined.LangDefined.GetText("确认提交");
            _alerSubmitSprite.SetGray(false);
            canClick = true;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(submitBtn).onClick += this.OnClickSubmit;
            UIEventListener.Get(_alertbackBtn).onClick += this.OnClickAlertBack;
            UIEventListener.Get(_alertSubmitBtn).onClick += this.OnClickAlertSubmit;
        }

        public override void OnDisable()
        {
            AssetManager.PreviewCancelLoad(this.OnBgImgIdComplete);
            UIEventListener.Get(_alertbackBtn).onClick -= this.OnClickAlertBack;
            UIEventListener.Get(_alertSubmitBtn).onClick -= this.OnClickAlertSubmit;

            UIEventListener.Get(submitBtn).onClick -= this.OnClickSubmit;
            addressee.StopAllCoroutines();

            if(_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
        }

        private void SetBgImg()
        {
            //背景图片
            if (_ItemInfo != null)
            {
                if (_icon == null)
                {
                    _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
                }
                _icon.Init(_ItemInfo);
                AssetManager.PreviewCancelLoad(OnBgImgIdComplete);
                AssetManager.PreviewLoad("Preview/Activity", (uint)_ItemInfo.definition.effectNum1, OnBgImgIdComplete, null, LangManager.systemLang, true);
            }
        }

        private void OnBgImgIdComplete(Texture2D tex)
        {
            _heroTexture.mainTexture = tex;
        }

        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }

        public void OnClickSubmit(GameObject gameObject)
        {
            msg = addressee.text+"|"+ contactNumber.text + "|" + shippingAddress.text;
            if (string.IsNullOrEmpty(addressee.text))
            {
                
                App.UI.UIManager.ShowFloatTips("收件人信息不能为空",1);
               
                return;
            }
            if (string.IsNullOrEmpty(contactNumber.text))
            {
                App.UI.UIManager.ShowFloatTips("联系电话不能为空", 1);
                return;
            }
            if (string.IsNullOrEmpty(shippingAddress.text))
            {
                App.UI.UIManager.ShowFloatTips("收件地址不能为空", 1);
                return;
            }

            if (addressee.text.Length > 20)
            {
                App.UI.UIManager.ShowFloatTips("收件人信息太长", 1);
                return;
            }

            if (!string.IsNullOrEmpty(contactNumber.text))
            {
                int count = 0;
                for (int i = 0; i < contactNumber.text.Length; ++i)
                {
                    if (contactNumber.text[i] >= 48 && contactNumber.text[i] <= 57)
                    {
                        ++count;
                    }
                }

                if (count != 11 && count != 8)
                {
                    App.UI.UIManager.ShowFloatTips("联系电话长度不正确", 1);
                    return;
                }
            }

            if (shippingAddress.text.Length > 140)
            {
                App.UI.UIManager.ShowFloatTips("收件地址长度太长", 1);
                return;
            }
            _alertPanel.SetActive(true);

            _limitCoroutine = addressee.StartCoroutine(sumbitLimit());
            _alertAddressee.text = addressee.text;
            _alertcontactNumber.text = contactNumber.text;
            _alertshippingAddress.text = shippingAddress.text;
        }

        public void OnClickAlertSubmit(GameObject gameObject)
        {
            if(!canClick)
            {
                return;
            }
            ItemManager.UseItemToServer(_ItemInfo.itemId, 1, 0, msg);
            UIManager.HideModule("MailPeripheralPanel");
        }

        public void OnClickAlertBack(GameObject gameObject)
        {
            if (_limitCoroutine != null)
            {
                addressee.StopCoroutine(_limitCoroutine);
                _limitCoroutine = null;
            }
            _alertPanel.SetActive(false);
        }


    }
}

#endif

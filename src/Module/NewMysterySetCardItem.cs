/*
 * Loop-scroll item for one card in the card list. Awake builds a NewMysteryCardShowBase on the
 * BaseCard child and caches the in-use and break-mark flags. Init reads the shared
 * NewMysterCardSelectInfo and the click callback from the loop info's dictionary. RefreshUI draws
 * the card face and sets the two flags from isSelect and isSelectToBreak. While the item is
 * enabled, a click passes Info back through the callback.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App;
using UnityEngine;
using Dalnoro.App.UI;
using System;

namespace Dalnoro.Module
{
    public class NewMysterySetCardItem : IGameHotFixLoopItemInterface
    {
        public NewMysterCardSelectInfo Info;
        private Action<NewMysterCardSelectInfo> clickCallback;
        private Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }

        NewMysteryCardShowBase cardShow;

        GameObject setFlag;
        GameObject selectedFlag;
        public override void Awake()
        {
            cardShow = new NewMysteryCardShowBase();
            cardShow.Init(transform.Find("BaseCard"));
            setFlag= transform.Find("SettingFlag").gameObject;
            selectedFlag = transform.Find("Select").gameObject;

        }

        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
            // Info is the same object the panel holds, so flag changes made by the panel's
            // controllers appear on the next RefreshUI without another Init.
            this.Info = info.hotfixExtendedDict["info"] as NewMysterCardSelectInfo;
            this.clickCallback = info.hotfixExtendedDict["clickCallback"] as Action<NewMysterCardSelectInfo>;
        }

        public override void RefreshUI()
        {
            if(Info!=null)
            {
                cardShow.ShowCard(Info.source.id);
                setFlag.gameObject.SetActive(Info.isSelect);
                selectedFlag.gameObject.SetActive(Info.isSelectToBreak);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void Start()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick+= OnClickItem;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickItem;
        }
        public void OnClickItem(GameObject go)
        {
            if(Info!=null)
            {
                // A click is ignored if either Info or the callback is null.
                clickCallback?.Invoke(Info);
            }
           
        }
    }
}

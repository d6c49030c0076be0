/*
 * Draws one furniture entry in the loop list of FairHomeworldSetItemPanel, showing a name, an
 * icon, an equipped marker and buttons. It reads the hero and the equipped furniture id from that
 * panel's static fields, so those fields must be set before items refresh. The set and unload
 * buttons both call OnClickSetBtn, which asks FairArenaManager to equip the furniture. The
 * manager's OnHeroFurnitureChange event then redraws the item. The icon is taken from the shared
 * icon cache on enable and returned on disable.
 */
using Dalnoro.App.FairArena;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FairFurnitureSetItem : IGameHotFixLoopItemInterface
    {
        private CommonIcon itemIcon;

        private Transform transform
        {
            get
            {
                return gameObject.transform;
            }
        }
        private HomeworldFurnitureInfo _curInfo;
        private GameObject _setBtn;
        private GameObject _unloadBtn;
        private UILabel _nameLabel;
        private GameObject _detailBtn;
        private GameObject _setingFlagGo;

        void GenAwake()
        {
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _detailBtn = transform.Find("_detailBtn").gameObject;
            _setingFlagGo = transform.Find("_setingFlagGo").gameObject;
        }

        public override void Awake()
        {
            GenAwake();
            // The ?. lets Awake finish when a button child is absent; the field then holds null.
            _setBtn = transform.Find("SetBtn")?.gameObject;
            _unloadBtn = transform.Find("UnloadBtn")?.gameObject;
        }

        public override void Init(object obj)
        {
            // Expects the loop info dictionary to hold a HomeworldFurnitureInfo under "info". A
            // missing key or another type throws here.
            _curInfo = (HomeworldFurnitureInfo)((obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["info"]);
        }

        public override void RefreshUI()
        {
            // Inactive items skip drawing. The icon is only acquired in OnEnable, so it is present
            // whenever drawing proceeds.
            if (gameObject.activeInHierarchy == false) { return; }
            var def = Defined.HomeworldDefined.GetInstance().GetFurnitureDef(_curInfo.id);
            _nameLabel.text = def.name;
            // The equipped marker and its label appear only when this entry's id equals the
            // panel's current choice.
            _setingFlagGo.SetActive(_curInfo.id == FairHomeworldSetItemPanel.curChooseFurniture);
            if (_curInfo.id == FairHomeworldSetItemPanel.curChooseFurniture)
            {
                _setingFlagGo.GetComponent<UILabel>().text = Defined.LangDefined.GetText("装备中");
            }
            HotCommonIcon.InitFurniture(itemIcon, _curInfo);
            RefreshSetBtnState();
        }

        public void RefreshSetBtnState()
        {
            // The equipped entry hides its set button. The unload button is always hidden, and the
            // set button is always shown un-grayed.
            _setBtn.SetActive(_curInfo.id != FairHomeworldSetItemPanel.curChooseFurniture);
            _unloadBtn.SetActive(false);
            _setBtn.GetComponent<UIWidget>().SetGray(false);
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
            UIEventListener.Get(_detailBtn).onClick += OnClickDetailBtn;
            UIEventListener.Get(_setBtn).onClick += OnClickSetBtn;
            UIEventListener.Get(_unloadBtn).onClick += OnClickSetBtn;
            FairArenaManager.OnHeroFurnitureChange += OnSetFurnitureBack;
            if (itemIcon == null)
            {
                // The icon is fetched once per enable and handed back in OnDisable, so a disabled
                // item holds no icon.
                itemIcon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, itemIcon);
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_detailBtn).onClick -= OnClickDetailBtn;
            UIEventListener.Get(_setBtn).onClick -= OnClickSetBtn;
            UIEventListener.Get(_unloadBtn).onClick -= OnClickSetBtn;
            FairArenaManager.OnHeroFurnitureChange -= OnSetFurnitureBack;
            if (itemIcon != null)
            {
                Dalnoro.App.Cache.GameObjectPoolManager.ManualDropToCache(itemIcon);
                itemIcon = null;
            }
        }

        public void OnClickDetailBtn(GameObject btn)
        {
            // Opens the detail panel with an object array of this furniture info and the panel's
            // current hero unitId.
            Dalnoro.App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.HomeworldItemDetailPanel, new object[] { _curInfo, FairHomeworldSetItemPanel.unitId });
        }

        public void OnSetFurnitureBack()
        {
            RefreshUI();
        }

        private void OnClickSetBtn(GameObject btn)
        {
            // Equips by the definition's type and id on the hero found through the panel's unitId.
            // The result arrives through OnHeroFurnitureChange.
            FairArenaManager.SetHeroFuniture(FairArenaManager.GetHeroInfoByUnitId(FairHomeworldSetItemPanel.unitId), (byte)_curInfo.Def.type, _curInfo.Def.id);
        }
    }
}

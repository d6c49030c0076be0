/*
 * Shows one furniture entry in an atlas list: its name, an icon drawn at the level given by the
 * number of level definitions, and a lock overlay when the furniture isn't owned. Init must run
 * before RefreshUI because RefreshUI reads the definition it stores. The icon component is taken
 * from the pool in OnEnable and returned in OnDisable, so RefreshUI only draws it while the item
 * is enabled.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace  Dalnoro.Module{

    public class FurnitureAtlasItem : IGameHotFixLoopItemInterface
    {

        Transform transform { get { return gameObject.transform; } }
		/// <summary>
		/// Pooled icon component; it is null while the item is disabled.
		/// </summary>
		CommonIcon itemIcon;
        HomeworldFurnitureDefintion _def;

        UILabel _nameLabel;
        GameObject _detailBtn;
        GameObject _lockGo;

        public override void Awake()
        {
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _detailBtn = transform.Find("_detailBtn").gameObject;
            _lockGo = transform.Find("LockGo").gameObject;
        }

        public override void Init(object obj)
        {
            // The list data carries the definition under the "Def" key of its extended dictionary.
            _def = (HomeworldFurnitureDefintion)(obj as HotfixCurrencyLoopBaseInfo).hotfixExtendedDict["Def"];
        }

        public override void RefreshUI()
        {
            _nameLabel.text = _def.name;
            
            HomeworldFurnitureInfo info = new HomeworldFurnitureInfo();
            info.id = _def.id;
            // The level is the count of level definitions, so a definition with 5 level entries is
            // drawn as level 5.
            info.level = (uint)_def.levelDefs.Count;
            HotCommonIcon.InitFurniture(itemIcon, info);

            // The lock overlay is shown only when the furniture hasn't been obtained.
            _lockGo.SetActive(!HomeworldManager.HasGetFurniture(_def.id));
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
            // Subscribed here and removed in OnDisable so the handler is attached once per enabled
            // period.
            UIEventListener.Get(_detailBtn).onClick += OnClickDetailBtn;

            if (itemIcon == null)
            {
                itemIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, itemIcon);
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_detailBtn).onClick -= OnClickDetailBtn;

            if (itemIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(itemIcon);
                itemIcon = null;
            }
        }

        public void OnClickDetailBtn(GameObject btn)
        {
            // The detail panel receives the definition itself, not a furniture info.
            UIManager.ShowModule(HotfixUIModuleName.HomeworldItemAtlasDetailPanel, _def);
        }

    }
}

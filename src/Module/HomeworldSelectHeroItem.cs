/*
 * One row in the hero-selection list, showing a hero's icon and, when the hero is in a room, that
 * room's number. Init reads the HeroInfo stored under "Info" in the row's
 * HotfixCurrencyLoopBaseInfo and calls Refresh. Refresh uses _icon, which OnEnable takes from the
 * icon pool and OnDisable returns. A click compares the room at
 * HomeworldSelectHeroPanel.CurRoomIndex with the room holding this hero, then sends the set-hero
 * request directly or after a confirmation alert.
 */
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HomeworldSelectHeroItem : IGameHotFixLoopItemInterface
    {
        CommonIcon _icon;
        UILabel _label;
        HeroInfo _heroInfo;
        

        public override void Awake()
        {
            // The row prefab must contain a child named "_stateLabel".
            _label = gameObject.transform.Find("_stateLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            var  data = obj as HotfixCurrencyLoopBaseInfo;
            object keyObj;
            // If the data has no HeroInfo under "Info", the row keeps its previous hero and is not
            // redrawn.
            if (data != null && data.hotfixExtendedDict.TryGetValue("Info",out keyObj) && keyObj is HeroInfo)
            {
                _heroInfo = keyObj as HeroInfo;
                Refresh();
            }
        }

        public void Refresh()
        {
            _icon.Init(_heroInfo);
            _icon.nameLabel = _heroInfo.name;
            var state = false;
            // Stops at the first room whose hero uid matches and shows that room's idx in the
            // localized label text.
            for (int i = 0; i < HomeworldManager.GetAllRoom().Count ; i++)
            {
                var roomInfo = HomeworldManager.GetAllRoom()[i];
                if (roomInfo.hero!=null && roomInfo.hero.uid==_heroInfo.uid)
                {
                    _label.gameObject.SetActive(true);
                    _label.text = string.Format(Dalnoro.Defined.LangDefined.GetText("房间{0}"), roomInfo.idx);
                    state = true;
                    break;
                }
            }
            // A hero in no room gets its label hidden.
            if (!state)
            {
                _label.gameObject.SetActive(false);
            }
            
        }

        public override void OnDestory()
        {

        }
        /// <summary>
        /// Returns the icon to the pool and removes the click handler; OnEnable reverses both, so
        /// each enable and disable pair stays balanced.
        /// </summary>
        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_icon, true);
                _icon = null;
            }
            UIEventListener.Get(gameObject).onClick -= OnClick;
        }

        public override void OnEnable()
        {
            if (_icon == null)
            {
                // The icon component is attached to the "Icon" child through the pool's icon
                // cache.
                _icon = GameObjectPoolManager.iconCache.AddComponent(gameObject.transform.Find("Icon").gameObject);
            }
            UIEventListener.Get(gameObject).onClick += OnClick;
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public void OnClick(GameObject btn)
        {
            var selfInfo = HomeworldManager.GetSelfInfo();
            var curRoomInfo = HomeworldManager.GetRoom(HomeworldSelectHeroPanel.CurRoomIndex, selfInfo);
            // The room already holding this hero, or null if the hero is in none.
            var roomTemp = HomeworldManager.GetAllRoom().Find(p => p.hero != null && p.hero.uid == _heroInfo.uid);
            // The hero already sits in the current room, so the request is sent at once with the
            // flag true and no alert.
            if (curRoomInfo == roomTemp)//确定是同一个房间
            {                
                HomeworldManager.ReqSetHero(_heroInfo.uid, HomeworldSelectHeroPanel.CurRoomIndex, true);
                return;
            }
            else if (curRoomInfo.hero != null && roomTemp == null)
            {
                string tipInfo = string.Format(LangDefined.GetText("此房间已经设置{0}，是否替换"), curRoomInfo.hero.name);
                UIManager.ShowAlert("DefaultConfirmAlertPanel", tipInfo, OnClickConfirm, null);
            }
            else if ( curRoomInfo.hero == null && roomTemp!=null)
            {
                string tipInfo = string.Format(LangDefined.GetText("此英雄已经在{0}中，是否转移至此房间"), roomTemp.Name);
                UIManager.ShowAlert("DefaultConfirmAlertPanel", tipInfo, OnClickConfirm, null);
            }
            else if ( curRoomInfo.hero != null && roomTemp != null)
            {
                string tipInfo = string.Format(LangDefined.GetText("此房间已设置{0}，此英雄已经在{1}中，是否调换"), curRoomInfo.hero.name, roomTemp.Name);
                UIManager.ShowAlert("DefaultConfirmAlertPanel", tipInfo, OnClickConfirm, null);
            }
            else
            {
                HomeworldManager.ReqSetHero(_heroInfo.uid, HomeworldSelectHeroPanel.CurRoomIndex, false);
            }
        }

        /// <summary>
        /// Shared by all three alerts; it ignores obj and sends the same request as the no-conflict
        /// case, with the flag false.
        /// </summary>
        public void OnClickConfirm(object obj)
        {
            HomeworldManager.ReqSetHero(_heroInfo.uid, HomeworldSelectHeroPanel.CurRoomIndex, false);
        }

        public override void PlayStartTween(float delay, float time)
        {

        }
        public override void RefreshUI()
        {

        }

        public override void Start()
        {

        }
    }
}

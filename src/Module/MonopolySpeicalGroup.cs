/*
 * A set of flip cards under "Lattice" for a crossroads event. OnEnable hooks the close button and
 * every card's click and resets all cards to the first frame of "FanZhuan". A card click while
 * _data.isSelect is set and the activity is in Period stores that card and sends a join request.
 * ShowSpeicalCard later fills the stored card from the crossroads definition for
 * _data.lastForkingId, loads its icon and plays its animation. Init must supply _data before any
 * click.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;

namespace Dalnoro.Module
{
    public class MonopolySpeicalGroup : IGameHotFixItemInterface
    {
        GameObject _closeBtn;

        Transform _lat;

        /// <summary>
        /// Supplied by Init and read by both click handlers and ShowSpeicalCard.
        /// </summary>
        MonoGameDate _data;

        /// <summary>
        /// The card to reveal: set by a click, or the second Lattice child when none was clicked.
        /// </summary>
        GameObject _speicalGo;

        const string FanZhuanAniName = "FanZhuan";

        public override void Awake()
        {
            _closeBtn = gameObject.transform.Find("CloseButton").gameObject;
            _lat = transform.Find("Lattice");
        }

        public override void OnDestory()
        {
        }

        public void Init(MonoGameDate date)
        {
            _data = date;

        }

        public override void OnDisable()
        {
            UIEventListener.Get(_closeBtn).onClick -= OnCloseClick;
            // Unhooks the same children OnEnable hooked and cancels a pending icon load.
            for (int i = 0; i < _lat.transform.childCount; i++)
            {
                UIEventListener.Get(_lat.transform.GetChild(i).gameObject).onClick -= OnSpeicalClick;
            }
            AssetManager.iconLoader.CancelLoad(OnComplete);

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_closeBtn).onClick += OnCloseClick;
            for (int i = 0; i < _lat.transform.childCount; i++)
            {
                UIEventListener.Get(_lat.transform.GetChild(i).gameObject).onClick += OnSpeicalClick;
            }
            Reset();

        }

        void GetCorssCardId(object obj)
        {

        }

        /// <summary>
        /// Each card samples the flip clip at time 0 and then disables its Animation, so it stays
        /// frozen on the clip's first frame.
        /// </summary>
        void Reset()
        {
            for (int i = 0; i < _lat.transform.childCount; i++)
            {
                Animation animation = _lat.GetChild(i).GetComponent<Animation>();
                animation.enabled = true;
                AnimationState fanZhuanState = animation[FanZhuanAniName];
                animation.Play(FanZhuanAniName);
                fanZhuanState.time = 0f;
                animation.Sample();
                animation.enabled = false;
            }
        }

        public void ShowSpeicalCard()
        {
            Reset();
            // When there is no definition for lastForkingId, the cards stay reset and nothing is
            // revealed.
            var cross = CorssRoadsDefined.GetInstance().GetCorssRoadDefById(_data.lastForkingId);
            if (cross == null)
            {
                return;
            }
            if (_speicalGo == null)
            {
                _speicalGo = _lat.GetChild(1).gameObject;
            }
            Transform dir = _speicalGo.transform.Find("Direction");
            Transform des = _speicalGo.transform.Find("Des");
            des.Find("NameLabel").GetComponent<UILabel>().text = cross.name;
            des.Find("DesLabel").GetComponent<UILabel>().text = cross.des;
            // Any earlier load is cancelled so that a stale icon cannot land on the card.
            AssetManager.iconLoader.CancelLoad(OnComplete);
            AssetManager.iconLoader.Load(HotfixAssetChildPath.DragonBoatIcon, cross.icon, OnComplete);

            _speicalGo.GetComponent<Animation>().enabled = true;
            // Play() with no name plays the Animation's default clip.
            _speicalGo.GetComponent<Animation>().Play();

        }

        void OnComplete(Texture2D obj)
        {
            // Ignores a load that completes with no card chosen.
            if (_speicalGo == null)
            {
                return;
            }
            _speicalGo.transform.Find("Des/Icon").GetComponent<UITexture>().mainTexture = obj;
        }

        void OnCloseClick(GameObject go)
        {
            // While a choice is pending, closing is blocked and a tip is shown instead.
            if (_data.isSelect)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("请选择随机事件"), 1);
                return;
            }
            transform.gameObject.SetActive(false);
        }

        void OnSpeicalClick(GameObject go)
        {
            if (_data == null || _data.info == null || _data.info.definition == null)
            {
                return;
            }
            // Clicks count only while a selection is pending.
            if (!_data.isSelect)
            {
                return;
            }
            // The card is remembered before the open-state check, so it is updated even when the
            // activity has ended.
            _speicalGo = go;
            if(ActivityManager.GetActivityOpenState(_data.info) != ActivityOpenState.Period)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"), 1);
                return;
            }
            PropertyManager.OpenGet();

            ActivityManager.ReqJoinActivity(_data.info.definition.id, 0, 3);


        }
      
        public override void Start()
        {
        }

    }

}

/*
 * Shows one hero icon in a fetter detail view: the portrait from "Icon/Unit", the unit's name, its
 * stars, an optional owned count and a gray state. Clicking the icon invokes clickIconCallback.
 * The click listener is attached in OnEnable and removed in OnDisable, so enabling the icon
 * repeatedly does not stack handlers.
 */
using System;
using UnityEngine;
using hot;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroNexusDetailHeroIcon : IGameHotFixItemInterface
    {
        private IconLoad icon;
        private UILabel _heroNameLabel;
        private UILabel _countLabel;
        private CommonIconHeroStar stars;
        public Action clickIconCallback;

        public override void Awake()
        {
            icon = transform.Find("icon").GetOrAddHComponent<IconLoad>();
            _heroNameLabel = transform.Find("_herolabel").GetComponent<UILabel>();
            _countLabel = transform.Find("_countLabel").GetComponent<UILabel>();
            stars = transform.Find("Star").GetOrAddHComponent<CommonIconHeroStar>();
            stars.SetAnchor(UIWidget.Pivot.Center);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClick;
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Base display used by the other overload. The unit definition is used without a null
        /// check.
        /// </summary>
        public void Show(uint targetHeroId, uint star, bool isGray)
        {
            var def = UnitDefined.GetInstance().GetUnitDefinition(targetHeroId);
            icon.Init("Icon/Unit", targetHeroId);
            icon.SetGray(isGray);
            _heroNameLabel.text = def.name;
            // The star value is cast to byte, so values above 255 wrap around.
            stars.Init((byte)star);
        }
        /// <summary>
        /// The count is the number of owned heroes with this unit id whose rank equals star; two
        /// copies at rank 3 show "2". The icon stays gray unless one of the uids in info.heros
        /// resolves to a hero of this unit, and a null info is always gray.
        /// </summary>
        public void Show(uint targetHeroId, uint star, HeroFetterInfo info)
        {
            string count = HeroManager.GetList().FindAll(p=>p.unitId==targetHeroId&&p.rank==star).Count.ToString();
            ShowHeroCount(count);
            bool isGray=false;
            if(info==null)
            {
                isGray = true;
            }
            else
            {
                isGray = true;
                foreach (var heroid in info.heros)
                {
                    var heroinfo = HeroManager.GetInfoByUid(heroid);
                    if (heroinfo != null && heroinfo.unitId == targetHeroId)
                    {
                        isGray = false;
                        break;
                    }
                }
            }
            Show(targetHeroId, star, isGray);
        }
        private void ShowHeroCount(string count)
        {
            _countLabel.gameObject.SetActive(true);
            _countLabel.text = count;
        }
        /// <summary>
        /// Hides the count label until a later Show call turns it back on through ShowHeroCount.
        /// </summary>
        public void CloseHeroCountShow()
        {
            _countLabel.gameObject.SetActive(false);
        }
        public void OnClick(GameObject go)
        {
            // The click does nothing when no callback is set.
            clickIconCallback?.Invoke();
        }
    }
}

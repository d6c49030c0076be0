/*
 * Controls the red-point badge on a HeroShowItem. The badge is lit only when the hero has ever
 * been active at its current rank and the award named by its awardId hot data has not reached its
 * client-side limit. Init stores the item and refreshes at once. While this object is enabled, a
 * HeroReqAwardEvent whose payload is this hero's unit id triggers another refresh.
 */
using Dalnoro.App.Guide;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    class HeroShowItemExtend : IGameHotFixItemInterface
    {
        HeroShowItem _item;//外部

        public override void Awake()
        {

        }

        public void Init(HeroShowItem item)
        {
            _item = item;
            RefreshUI();
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            HotfixEventUtil.RemoveEventListener("HeroReqAwardEvent", HeroReqAwardEvent);
        }

        public override void OnEnable()
        {
            HotfixEventUtil.AddEventListener("HeroReqAwardEvent", HeroReqAwardEvent);
        }

        /// <summary>
        /// The payload must be a boxed uint that equals the item's unitDef id. Events for other
        /// heroes, and payloads of any other type, are ignored.
        /// </summary>
        private void HeroReqAwardEvent(object o)
        {
            if (_item == null)
                return;

            if (o != null && o is uint && _item.Info != null && _item.Info.unitDef != null && _item.Info.unitDef.id == (uint)o)
            {
                RefreshUI();
            }
        }


        private void RefreshUI()
        {
            if (_item == null)
                return;

            var tran = _item.transform.Find("Tween/RedPoint");
            if (tran != null)
            {
                // The badge is hidden first, so each exit below without a match leaves it off.
                tran.gameObject.SetActive(false);
                if (_item.Info != null && HeroManager.IsEverActive(_item.Info.unitDef.id, (uint)_item.Info.rank))
                {
                    string awardId;
                    // A hero with no awardId entry in its hot data never shows the badge.
                    if (_item.Info.unitDef.passHotData.TryGetValue("awardId", out awardId))
                    {
                        //没领
                        if (!App.Award.AwardManager.IsToLimitClient(awardId.ToUInt32()))
                        {
                            tran.gameObject.SetActive(true);
                        }
                        
                    }
                }
            }
        }

        public override void Start()
        {

        }
    }
}

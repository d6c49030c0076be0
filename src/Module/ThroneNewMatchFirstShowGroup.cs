/*
 * Builds the panel shown when the player holds a top throne: a description label plus one model
 * slot per throne. There are three slots for the three-throne mode and six for the six-throne
 * mode. Awake finds the children ThroneItem1 to ThroneItem3 and Item1 to Item6 and attaches the
 * matching hotfix components, so those child names must exist. Init reads
 * ThroneNewManager.curHandler, hides every slot of the other mode, and activates and initialises
 * only the slot whose index is the handler's match position minus one.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.Hotfix;
using System.Collections.Generic;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.Util;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.ThroneNew;
using Dalnoro.Defined;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class ThroneNewMatchFirstShowGroup : IGameHotFixItemInterface
    {
        public List<ThroneNewShowItem> threeThronesShow;
        public List<SixThroneShowItemLite> sixThroneShow;
        public UILabel desLabel;
        public override void Awake()
        {
            threeThronesShow = new List<ThroneNewShowItem>();
            for (int i = 1; i <= 3; i++)
            {
                var show = transform.Find("ThroneItem" + i).AddHotfixItemComponent<ThroneNewShowItem>();
                threeThronesShow.Add(show);
            }

            sixThroneShow = new List<SixThroneShowItemLite>();
            for (int i = 1; i <= 6; i++)
            {
                var show = transform.Find("Item" + i).AddHotfixItemComponent<SixThroneShowItemLite>();
                sixThroneShow.Add(show);
            }
            desLabel = transform.Find("desLabel").GetComponent<UILabel>();
        }


        public void Init()
        {
            // The localized message is formatted with the name of the throne at the handler's
            // current match position.
            desLabel.text = string.Format(LangDefined.GetText("您已达到{0}王座至尊之位，无人与您匹敌！"), ThroneNewManager.curHandler.GetThroneName(ThroneNewManager.curHandler._matchPos));
            if(ThroneNewManager.curHandler is BaseSixThroneHandler)
            {
                for (int i = 0; i < threeThronesShow.Count; i++)
                {
                    threeThronesShow[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < sixThroneShow.Count; i++)
                {
                    // Match positions are 1-based, so position 4 shows Item4 (index 3) and hides
                    // the other five. A position of 0 wraps to a huge unsigned value, and any
                    // position above 6 matches no index, so either case leaves all six hidden.
                    if (i != ThroneNewManager.curHandler._matchPos - 1)
                    {
                        sixThroneShow[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        sixThroneShow[i].gameObject.SetActive(true);
                        sixThroneShow[i].Init();
                    }
                }
            }

            // The two type checks are separate ifs. A handler of neither type leaves the active
            // state of every slot as it was.
            if (ThroneNewManager.curHandler is BaseThreeThroneNewHandler)
            {
                for (int i = 0; i < threeThronesShow.Count; i++)
                {
                    if (i != ThroneNewManager.curHandler._matchPos - 1)
                    {
                        threeThronesShow[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        threeThronesShow[i].gameObject.SetActive(true);
                        threeThronesShow[i].Init();
                    }
                }

                for (int i = 0; i < sixThroneShow.Count; i++)
                {
                    sixThroneShow[i].gameObject.SetActive(false);
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }

    }
}

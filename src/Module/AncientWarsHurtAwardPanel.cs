/*
 * Opens the boss-damage reward list for one boss and marks the single damage tier the player has
 * reached. Init loads the boss's damage prize definitions, finds the reached tier, wraps each
 * prize in a loop-list entry carrying "def" and "reach" in its extended dictionary, and hands the
 * entries to the scroll view, which draws them with the row prefab taken from the prefab mount.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.AncientWars;
using Dalnoro.Defined;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class AncientWarsHurtAwardPanel : IGameHotFixPanelInterface
    {
        public GameObject AncientWarsHurtAwardItem;
        private PrefabMount _prefabMount;
        private HotfixCurrencyLoopScrollView _logSV;

        AncientWarsBossInfo _info;
        AncientWarsDefinition _def;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            AncientWarsHurtAwardItem = _prefabMount.GetGameObject("AncientWarsHurtAwardItem");

            _logSV = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // The row prefab must be read from the prefab mount before the scroll view is
            // configured with it.
            _logSV.ConfigScrollView(AncientWarsHurtAwardItem, ArrangeDirection.VERTICAL, 100f, 120, 0, 1);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The argument is expected to be the boss info; its definition's prizeId selects the
            // prize list.
            _info = obj as AncientWarsBossInfo;
            _def = _info.def;
            List<AncientWarsPrizeDefinition> prizeDefList = Dalnoro.Defined.AncientWarsDefined.GetInstance().GetPrizeDefList(Dalnoro.Defined.AncientWarsDefined.PrizeBossHurt, _def.prizeId);
            int getIndex = -1;
            // Walks from the end and stops at the first prize whose param1 is not above the boss
            // damage. With thresholds 100, 500, 1000 and damage 700, index 2 fails, index 1
            // matches, so getIndex is 1; damage below every threshold leaves it at -1.
            for (int i = prizeDefList.Count - 1; i >= 0; i--)
            {
                var info = prizeDefList[i];
                if (_info.bossHurt >= info.param1)
                {
                    getIndex = i;
                    break;
                }
            }
            List<HotfixCurrencyLoopBaseInfo> list = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < prizeDefList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                baseInfo.hotfixExtendedDict["def"] = prizeDefList[i];
                // Only the row at getIndex is flagged as reached; with getIndex -1 no row is.
                baseInfo.hotfixExtendedDict["reach"] = getIndex == i;
                list.Add(baseInfo);
            }
            _logSV.Init(list);
        }

        public override void OnClose(GameObject button = null)
        {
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

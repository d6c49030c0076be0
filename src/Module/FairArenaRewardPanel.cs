/*
 * Builds the fair arena reward panel from two horizontal looping lists that share one item prefab
 * drawn by FairArenaRewardItem. Awake attaches the loop scroll views. Init wraps each definition
 * from FairArenaDefined in a HotfixCurrencyLoopBaseInfo under the "def" key, which
 * FairArenaRewardItem.Init reads back.
 */
using Dalnoro.App.UI;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class FairArenaRewardPanel : IGameHotFixPanelInterface
    {
        HotfixCurrencyLoopScrollView _gradeSV;
        HotfixCurrencyLoopScrollView _firstSV;

        public override void Awake()
        {
            var itemPrefab = transform.GetComponent<Mount.PrefabMount>().GetGameObject("FairArenaRewardItem");
            // The prefab gets a loop item component that names FairArenaRewardItem as its hotfix
            // type, so every clone either list creates is driven by that class.
            itemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(FairArenaRewardItem).Name;

            _gradeSV = transform.Find("GradeSV").AddComponent<HotfixCurrencyLoopScrollView>();
            // The grade list and the first prize list use identical cell settings.
            _gradeSV.ConfigScrollView(itemPrefab,ArrangeDirection.Horizontal,200, 120, 0, 1, false);

            _firstSV = transform.Find("FightSV").AddComponent<HotfixCurrencyLoopScrollView>();
            _firstSV.ConfigScrollView(itemPrefab, ArrangeDirection.Horizontal, 200, 120, 0, 1, false);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            //等级奖励
            var rankPrizeDefs = FairArenaDefined.GetInstance().rankPrizeList;
            List<HotfixCurrencyLoopBaseInfo> gradeInfos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < rankPrizeDefs.Count; i++)
            {
                var def = rankPrizeDefs[i];
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["def"] = def;
                // Only type 1 rank prizes reach the grade list; infos built for other types are
                // dropped. FairArenaRewardItem takes the name of a type 1 row from a level
                // definition.
                if (def.type == 1)
                {
                    gradeInfos.Add(info);
                }
            }

            //首杀奖励
            List<HotfixCurrencyLoopBaseInfo> fatalInfos = new List<HotfixCurrencyLoopBaseInfo>();
            var fatalPrizeDefs = FairArenaDefined.GetInstance().firstPrizeList;
            // Every first prize definition is listed, with no type filter.
            for (int i = 0; i < fatalPrizeDefs.Count; i++)
            {
                var def = fatalPrizeDefs[i];
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["def"] = def;
                fatalInfos.Add(info);
            }

            // Both lists are rebuilt from fresh info objects each time Init runs.
            _gradeSV.Init(gradeInfos, -1, false);
            _firstSV.Init(fatalInfos, -1, false);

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

/*
 * Builds a two-tab reward panel: tab 0 lists rank prizes, and any other tab lists honor prizes
 * grouped by param1. Awake takes both row prefabs from the PrefabMount and sets up one loop scroll
 * view per tab. The tab bar drives OnSelectChanged, which is subscribed only while the panel is
 * enabled. Each tab switch rebuilds the rows from AncientWarsDefined and re-inits that tab's
 * scroll view, wrapping each row's data in a HotfixCurrencyLoopBaseInfo under the key its row
 * class reads: "def" for rank rows and "defList" for honor groups.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Util;

namespace Dalnoro.Module
{
    public class AncientWarsRankAwardPanel : IGameHotFixPanelInterface
    {
        public GameObject AncientWarsRankAwardItem;
        public GameObject AncientWarsHonorAwardGroup;
        private TabBar _bar = null;
        private PrefabMount _prefabMount = null;
        private GameObject _award = null;
        private GameObject _honor = null;
        private HotfixCurrencyLoopScrollView _awardSV;
        private HotfixCurrencyLoopScrollView _honorV;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            AncientWarsRankAwardItem = _prefabMount.GetGameObject("AncientWarsRankAwardItem");
            AncientWarsHonorAwardGroup = _prefabMount.GetGameObject("AncientWarsHonorAwardGroup");
            _award = transform.transform.Find("Award").gameObject;
            _awardSV = _award.transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            // Both scroll views get the same vertical layout arguments; only the row prefab
            // differs.
            _awardSV.ConfigScrollView(AncientWarsRankAwardItem, ArrangeDirection.Vertical, 100, 120, 0.0f, 1);
            _honor = transform.transform.Find("Honor").gameObject;
            _honorV = _honor.transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _honorV.ConfigScrollView(AncientWarsHonorAwardGroup, ArrangeDirection.Vertical, 100, 120, 0.0f, 1);



            _bar = transform.Find("TabBar").AddComponent<TabBar>();
            _bar.Initialize("item", 0);

        }


        public override void Init(object obj = null, bool isResume = false)
        {
            // Selects the rank tab each time the panel opens. OnDisable parks the index at -1, so
            // this assignment always moves away from the previous value.
            _bar.SelectIndex = 0;
        }
        public override void OnClose(GameObject button = null)
        {
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            // The handler is unsubscribed before the index is reset, so the -1 never reaches
            // OnSelectChanged, where any index other than 0 would open the honor tab.
            _bar.OnSelectChanged -= OnSelectChanged;
            _bar.SelectIndex = -1;
        }
        public override void OnEnable()
        {
            _bar.OnSelectChanged += OnSelectChanged;
        }

        private void OnSelectChanged(int index)
        {
            if (index == 0)
            {
                _award.SetActive(true);
                _honor.SetActive(false);
                List<Defined.AncientWarsPrizeDefinition> defList = Defined.AncientWarsDefined.GetInstance().GetPrizeDefAllList(Defined.AncientWarsDefined.PrizeRank);
                if (defList != null)
                {
                    List<HotfixCurrencyLoopBaseInfo> li = new List<HotfixCurrencyLoopBaseInfo>();
                    for (int i = 0; i < defList.Count; i++)
                    {
                        HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                        info.hotfixExtendedDict = new Dictionary<string, object>();
                        info.hotfixExtendedDict["def"] = defList[i];
                        li.Add(info);
                    }
                    _awardSV.Init(li);
                }
                else{
                    // When the definition table returns null, the scroll view gets the no-argument
                    // Init.
                    _awardSV.Init();
                }
            }
            else{
                _award.SetActive(false);
                _honor.SetActive(true);
                List<Defined.AncientWarsPrizeDefinition> defList = Defined.AncientWarsDefined.GetInstance().GetPrizeDefAllList(Defined.AncientWarsDefined.PrizeHonor);
                if (defList != null)
                {
                    // Groups the honor definitions by param1. need remembers the last key, so a
                    // run of definitions with the same param1 appends without a lookup; a key that
                    // comes back later is found through TryGetValue and appended to its existing
                    // list. For example, param1 values 0, 0, 1, 0 give two groups: key 0 with
                    // three definitions and key 1 with one.
                    Dictionary<long, List<Defined.AncientWarsPrizeDefinition>> dict = new Dictionary<long, List<Defined.AncientWarsPrizeDefinition>>();

                    List<Defined.AncientWarsPrizeDefinition> sameParamDefs = null;
                    long need = -1;
                    for(int i =0; i < defList.Count; i ++)
                    {
                        Defined.AncientWarsPrizeDefinition def = defList[i];
                        // The null test covers the first definition, including one whose param1 is
                        // -1 and so equals the starting need.
                        if(need != def.param1 || sameParamDefs == null){
                            need = def.param1;
                             if(false == dict.TryGetValue(need, out sameParamDefs)){
                                sameParamDefs = new List<Defined.AncientWarsPrizeDefinition>();
                                dict[need] = sameParamDefs;
                            }
                        }
                        sameParamDefs.Add(def);
                    }

                    List<HotfixCurrencyLoopBaseInfo> li = new List<HotfixCurrencyLoopBaseInfo>();

                    // Makes one loop row per group, in the dictionary's enumeration order.
                    foreach(KeyValuePair<long, List<Defined.AncientWarsPrizeDefinition>> kp in dict){
                        HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                        info.hotfixExtendedDict = new Dictionary<string, object>();
                        info.hotfixExtendedDict["defList"] = kp.Value;
                        li.Add(info);
                    }
                    _honorV.Init(li);
                }else{
                     _honorV.Init();
                }
            }
        }
        public override void Start()
        {
        }
    }
}

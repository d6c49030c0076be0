/*
 * Lists the possible results of one drop id, with each entry's chance within its group. Init takes
 * the drop id as a boxed uint, reads its definitions from DropDefined, and totals the weights per
 * group. It then removes entries with no item, type or number and passes one row per remaining
 * entry to the scroll view of DropProbabilityItem rows.
 */
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class DropProbabilityPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _svList;
        private PrefabMount _prefabMount;

        public override void Awake()
        {
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _prefabMount = this.transform.GetComponent<PrefabMount>();
            var prefab = _prefabMount.GetGameObject(typeof(DropProbabilityItem).Name);

            var grid = _svList.transform.Find("Grid").GetComponent<UIGrid>();
            // Uses the Grid's layout when the Grid exists and sets a nonzero maxPerLine; otherwise
            // falls back to 100 by 100 cells, 3 per line.
            if (grid != null && grid.maxPerLine != 0)
            {
                _svList.ConfigScrollView(prefab, ArrangeDirection.Down, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
            }
            else
            {
                _svList.ConfigScrollView(prefab, ArrangeDirection.Down, 100, 100, 0, 3);
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is uint)
            {
                uint dropId = (uint)obj;
                var loopList = new List<HotfixCurrencyLoopBaseInfo>();
                // Copied into a new list so entries can be removed without changing the list
                // DropDefined returned.
                var definitionList = new List<DropDefinition>();
                var dropDefs = DropDefined.GetInstance().GetDropDefinitionList(dropId);
                if (dropDefs != null && dropDefs.Count > 0)
                {
                    definitionList.AddRange(dropDefs);
                }
                var disGroupDict = new Dictionary<uint, int>();
                for (int i = 0; i < definitionList.Count; i++)
                {
                    var dropData = definitionList[i].GetDropDefinitionSpecificData();
                    if (!disGroupDict.ContainsKey(dropData.group))
                    {
                        disGroupDict[dropData.group] = 0;
                    }
                    // Weights are summed before the empty-entry check, so removed entries still
                    // count toward their group's total.
                    disGroupDict[dropData.group] += dropData.weight;
                    if (dropData.itemId == 0 || dropData.type == 0 || dropData.number == 0)
                    {
                        definitionList.RemoveAt(i);
                        // Steps back one so that the entry shifted into index i by RemoveAt is
                        // checked too.
                        i -= 1;
                    }
                }
                for (int i = 0; i < definitionList.Count; i++)
                {
                    
                    var dropData = definitionList[i].GetDropDefinitionSpecificData();
                    var info = new BagInformationBoxInfo(dropData.type, dropData.itemId, dropData.number);
                    // Chance is weight over group total as a percentage with up to three decimals:
                    // weight 30 in a group totalling 90 gives 33.333%. If a removed entry of
                    // weight 10 shares the group, 30 of 100 gives 30%.
                    info.des = (dropData.weight / (float)disGroupDict[dropData.group] * 100).ToString("0.###") + "%";
                    var loopInfo = new HotfixCurrencyLoopBaseInfo();
                    loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    loopInfo.hotfixExtendedDict["info"] = info;
                    loopList.Add(loopInfo);
                }
                _svList.Init(loopList, -1, false);
                return;
            }
            // Any argument that is not a uint passes a null list to the scroll view.
            _svList.Init(null, -1, false);
        }

        public override void OnClose(UnityEngine.GameObject button = null)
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

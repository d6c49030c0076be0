/*
 * Opens the boss bonus-reward panel as a horizontal loop scroll view of DuplicateAwardItem rows.
 * Init loads the background preview and flattens every group in HotAdventureHandler.bossExAward
 * into one list of row infos. Each info carries its sub-info and the same passed-level definition.
 * The view then starts at the first unclaimed reward.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class DuplicateAwardPanel : Hotfix.IGameHotFixPanelInterface
    {
        private PreviewLoad _res;

        private HotfixCurrencyLoopScrollView _sv;

        private PrefabMount _mount;

        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();

            // The cell size is taken from the Grid under the scroll view when it has a UIGrid;
            // otherwise it is 200 by 200.
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            GameObject itemObj = _mount.GetGameObject("DuplicateAwardItem");
            UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            if (grid != null)
            {
                _sv.ConfigScrollView(itemObj, ArrangeDirection.HORIZONTAL, grid.cellWidth, grid.cellHeight, 0, 1);
            }
            else
            {
                _sv.ConfigScrollView(itemObj, ArrangeDirection.HORIZONTAL, 200, 200, 0, 1);
            }

            _res = transform.Find("BgTexture").AddComponent<PreviewLoad>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _res.Init("Preview/Activity", Hotfix.HotProjectDefined.principalLevelGiveHeroIcon, null);


            // Fetched once and shared by every row, so all rows judge whether they can be claimed
            // against the same stage.
            LevelDefinition def = Hotfix.HotAdventureHandler.GetPassCurDef();

            List<HotfixCurrencyLoopBaseInfo> baseInfos = new List<HotfixCurrencyLoopBaseInfo>();


            Hotfix.DuplicateBossExAward info = Hotfix.HotAdventureHandler.bossExAward;
            int firstNoGetIndex = -1;
            for (int i = 0; i < info.list.Count; i++)
            {
                Hotfix.DuplicateBossExAwardInfo exAwardInfo = info.list[i];
                for (int k = 0; k < exAwardInfo.list.Count; k++)
                {
                    Hotfix.DuplicateBossExAwardSubInfo subInfo = exAwardInfo.list[k];

                    // Records the flattened index, not the position within the group. For example,
                    // with two groups of two where only the second item of the second group is
                    // unclaimed, the index is 3.
                    if (!subInfo.isGet && firstNoGetIndex == -1)
                    {
                        firstNoGetIndex = baseInfos.Count;
                    }

                    var baseInfo = new HotfixCurrencyLoopBaseInfo();
                    baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    baseInfo.hotfixExtendedDict["info"] = subInfo;
                    baseInfo.hotfixExtendedDict["curDef"] = def;

                    baseInfos.Add(baseInfo);
                }
            }
            // When every reward is claimed, the view starts on the last row. With no rewards at
            // all, this passes -1 (0 - 1).
            if (firstNoGetIndex == -1)
            {
                _sv.Init(baseInfos, baseInfos.Count - 1);
            }
            else
            {
                _sv.Init(baseInfos, firstNoGetIndex);
            }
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

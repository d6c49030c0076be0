/*
 * Fills a vertically scrolling recycled list with one rank award row per prize definition for the
 * current difficulty. Awake builds the loop scroll view from the OtherWorldRankAwardItem prefab
 * and the Grid child's cell size. Init wraps each prize definition of type 6 in an info object
 * under the "def" key, which OtherWorldRankAwardItem.Init reads back. Awake must run before Init,
 * because Init feeds the scroll view created there.
 */
using Qingame;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Util;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Qingame.Utils;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using System.Reflection;
using Dalnoro.App.Mail;
using Dalnoro.App.Effect;
using Dalnoro.App.Quest;
using Dalnoro.App.Rank;
using Dalnoro.App.Activity;
using Qingame.Sproto;
using Dalnoro.Module;
using Dalnoro.App.Chat;

namespace Dalnoro.Module
{
    public class OtherWorldRankAwardPanel : IGameHotFixPanelInterface
    {

        HotfixCurrencyLoopScrollView _sv;
        GameObject perfabItem;
        public override void Awake()
        {
            perfabItem = transform.GetComponent<PrefabMount>().GetGameObject("OtherWorldRankAwardItem");
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var gridObj = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // Cell width and height come from the scroll view's Grid child, so rows are spaced as
            // the authored grid is.
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.VERTICAL, gridObj.cellWidth, gridObj.cellHeight);
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Builds one row per type-6 prize definition at OtherWorldManager.difficultyId, in the
            // order the lookup returns them. An empty result gives an empty list.
            List<OtherWorldPrizeSubDefinition> pDefList = OtherWorldDefined.GetInstance().GetPrizeByTypeAndDifficulty(6, OtherWorldManager.difficultyId);
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < pDefList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                // Each row gets a fresh dictionary. The "def" key must match the one
                // OtherWorldRankAwardItem.Init looks up, or the rows stay blank.
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["def"] = pDefList[i];
                infos.Add(info);
            }
            _sv.Init(infos);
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

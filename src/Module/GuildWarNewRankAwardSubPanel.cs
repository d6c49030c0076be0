/*
 * Lists the final-ranking prize tiers in a recycled scroll list, with one
 * GuildWarNewShowRankAwardItem per row. Awake binds the wrap content helper to OnRenderWrapContent
 * and takes the tier list from the rank prize definitions once. Init resets the scroll and asks
 * the helper to render _list.Count rows, each drawn from the tier at the same index. Init reads
 * _list.Count, so Awake must have run and loaded a non-null list by then.
 */
using Qingame.Utils;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewRankAwardSubPanel : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        UIWrapContent _wapContent;

        UIWrapContentHelper _helper;

        List<GuildWarFinalRankPrizeDefinition> _list;

        List<int> tempIndex = new List<int>();
        public override void Awake()
        {
            _wapContent = this.transform.Find("ScrollView/Grid").GetComponent<UIWrapContent>();
            _wapContent.cullContent = false;
            _helper = UIWrapContentHelper.Create(_wapContent);
            _helper.OnRenderEvent = OnRenderWrapContent;
            // The list reference is taken here only; Init reuses it without looking it up again.
            _list = GuildWarRankPrizeDefined.GetInstance().list;
        }

        void OnRenderWrapContent(GameObject gameObj, int index, int code)
        {
            // Until the list exists, rendered row indices are only recorded, without duplicates.
            if (_list == null)
            {
                if (tempIndex.IndexOf(index) == -1)
                {
                    tempIndex.Add(index);
                }
                return;
            }
            // Indices beyond the tier count hide their row instead of showing old data.
            if (index >= _list.Count)
            {
                gameObj.SetActive(false);
                Debugger.Log("超出索引：Index:" + index.ToString() + " " + _list.Count.ToString());
                return;
            }

            var itemTran = gameObj.transform;
            if (itemTran == null)
            {
                return;
            }

            // The hotfix view is attached on a row's first render and reused later, because the
            // wrap content recycles the same GameObjects.
            var hotItem = itemTran.GetComponent<HotfixItem>();
            if (hotItem == null)
            {
                hotItem = itemTran.AddComponent<HotfixItem>();
                hotItem.InitWithHotfixName(typeof(GuildWarNewShowRankAwardItem).Name);
            }


            (hotItem.panel as GuildWarNewShowRankAwardItem).Init(_list[index]);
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

        public void Init()
        {
            _helper.ResetScroll();
            _helper.Refresh(_list.Count, false);
        }

        public override void Start()
        {

        }
    }
}

/*
 * Shows the attack-score prize tiers in a recycled scroll list, highlights the tier the player's
 * attack score has reached, and scrolls that tier into view. Awake binds the wrap content helper
 * to OnRenderWrapContent. Init loads the tier list, works out _currentIndex from the player's
 * fight status and refreshes the helper, which then calls the render callback for each row. When a
 * tier was reached, Init moves the scroll view at once and starts a coroutine that calls
 * WrapContent on the next frame. Init must run after Awake, because it uses _helper, _wapContent
 * and _scrollView.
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
    public class GuildWarNewAttackAwardSubPanel : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        UIWrapContent _wapContent;

        UIWrapContentHelper _helper;

        List<GuildWarScorePrizeDefiniton> _list;

        List<int> tempIndex = new List<int>();

        UILabel _attackLabel;

        UIScrollView _scrollView;

        int _currentIndex;

        public override void Awake()
        {
            _scrollView = this.transform.Find("ScrollView").GetComponent<UIScrollView>();
            _wapContent = this.transform.Find("ScrollView/Grid").GetComponent<UIWrapContent>();
            // With culling off, rows that scroll out of the panel stay active instead of being
            // hidden.
            _wapContent.cullContent = false;
            _helper = UIWrapContentHelper.Create(_wapContent);
            _helper.OnRenderEvent = OnRenderWrapContent;
            _attackLabel = this.transform.Find("AttackLabel").GetComponent<UILabel>();
        }

        void OnRenderWrapContent(GameObject gameObj, int index, int code)
        {
            // Rows rendered before Init has loaded _list only have their index recorded in
            // tempIndex, without duplicates, and nothing is drawn for them.
            if (_list == null)
            {
                if (tempIndex.IndexOf(index) == -1)
                {
                    tempIndex.Add(index);
                }
                return;
            }
            // Rows past the end of the list are hidden, so a row pool larger than the tier count
            // shows no empty entries.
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

            // The view is attached on a row's first render and reused for that recycled row
            // afterwards. A row is highlighted when its index equals _currentIndex - 1, so a
            // reached tier with index 3 lights row 2, and with _currentIndex 0 no row matches.
            var hotItem = itemTran.GetComponent<HotfixItem>();
            if (hotItem == null)
            {
                hotItem = itemTran.AddComponent<HotfixItem>();
                hotItem.InitWithHotfixName(typeof(GuildWarNewShowScoreAwardItem).Name);
            }

            (hotItem.panel as GuildWarNewShowScoreAwardItem).Init(_list[index], index == _currentIndex - 1);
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
            _list = GuildWarScorePrizeDefined.GetInstance().list;
            var def = GuildWarNewManager.myFightStatus != null
                ? GuildWarScorePrizeDefined.GetInstance().GetDefinitonByScore(GuildWarNewManager.myFightStatus.attackScore)
                : null;
            if(def != null)
            {
                // _currentIndex stays 0 when there is no fight status or no tier matches the
                // score; that leaves every row unhighlighted and skips the scrolling below.
                _currentIndex = def.index;
            }
            else
            {
                _currentIndex = 0;
            }
            _helper.ResetScroll();
            _helper.Refresh(_list.Count, false);
            if (GuildWarNewManager.myFightStatus != null)
            {
                _attackLabel.text = GuildWarNewManager.myFightStatus.attackScore.ToString();
            }

            if(_currentIndex > 0)
            {
                // The target row is clamped to the range 0 to Count - 3. For example, with 20
                // tiers and _currentIndex 19 it becomes 17, and the view moves by 16 item heights
                // along y.
                int targetIndex = Mathf.Min(_currentIndex, _list.Count - 3);
                targetIndex = Mathf.Max(0, targetIndex);
                var offset = new Vector3();
                offset.y = (targetIndex - 1) * _wapContent.itemSize;
                _scrollView.MoveRelative(offset);
                // WrapContent runs one frame later, after the scroll view has applied the move
                // made above.
                Tick.StartCoroutineInvoke(OnRefreshLater());
            }
        }

        System.Collections.IEnumerator OnRefreshLater()
        {
            yield return null;
            int targetIndex = Mathf.Min(_currentIndex, _list.Count - 3);
            targetIndex = Mathf.Max(0, targetIndex);

            // WrapContent is called once for every five rows of target. A target of 17 gives 3
            // calls, and a target below 5 gives none.
            int number = targetIndex / 5;
            for (int i = 0; i < number; i++)
            {
                _wapContent.WrapContent();
            }
        }

        public override void Start()
        {

        }
    }
}

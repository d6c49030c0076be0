/*
 * Shows one row of the second sign-in set: a day's description, its reward icons, and a claim
 * button whose state follows the activity step against the required day. Init stores the activity
 * and definition. While the row is enabled, an award event for this activity redraws both the
 * icons and the button.
 */
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
/// <summary>
/// 签到活动2套item
/// </summary>
    public class ActivitySignin2Item : IGameHotFixItemInterface
    {
        /// <summary>
        /// Icons are reused across refreshes, and GetItem adds more from the shared pool when a
        /// definition has more rewards than before.
        /// </summary>
        private ListCache<CommonIcon> itemList = new ListCache<CommonIcon>();
        public GameObject signBtn;
        private UILabel desLabel;
        private UIGrid gird;
        private UIScrollView sv;
        private ActivityLoginDayDefinition _def;
        private ActivityInfo _info;
        public override void Awake()
        {
            desLabel = transform.Find("Name/Label").GetComponent<UILabel>();
            sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            UIUtil.UpdatePanelOrder(sv.GetComponent<UIPanel>(),5);
            gird = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            signBtn = transform.Find("signBtn").gameObject;
        }

        public void Init(ActivityInfo info,ActivityLoginDayDefinition def)
        {
            desLabel.text = def.des;
            _def = def;
            _info = info;
            RefreshAwardList(_def);
            SetButtonState();
        }

        private void RefreshAwardList(ActivityLoginDayDefinition definition)
        {
            // itemList.OnDisable runs before refilling, then icons are taken from index 0 upward,
            // one per reward.
            if (itemList != null)
            {
                itemList.OnDisable();
                if (definition.getList != null && definition.getList.list != null)
                {
                    var index = 0;
                    foreach (var award in definition.getList.list)
                    {
                        CommonIcon item = GetItem(index);
                        UIUtil.UpdateIconShow(item,award.id,award.type,award.count,false,item.gameObject);
                        // Once the day's award is claimed, every icon is marked selected;
                        // otherwise all are unmarked.
                        if (ActivityManager.IsGetAwardOver(_def))
                        {
                            item.isSelect = true;
                        }
                        else
                        {
                            item.isSelect = false;
                        }
                        index++;
                    }
                }
            }
            gird.Reposition();
            sv.ResetPosition();
        }

        private CommonIcon GetItem(int i)
        {
            if (itemList.Count > i)
            {
                return itemList[i];
            }
            // New icons come from the shared icon pool, are placed under the grid at 100×100 and
            // are cached for reuse.
            CommonIcon item = GameObjectPoolManager.iconCache.AddComponent(gird.gameObject);
            item.SetSize(100,100);
            itemList.Add(item);
            return item;
        }

        private void SetButtonState()
        {
            // The button starts hidden and stays hidden once the award is claimed.
            signBtn.SetActive(false);
            if (ActivityManager.IsGetAwardOver(_def))
            {
                return;//不显示
            }
            signBtn.SetActive(true);
            // Before the required day the button is gray but still clickable, and OnClickSign then
            // shows the unmet-condition tip; e.g. step 2 with day 3 is gray, while step 3 is lit.
            if (_info.step < _def.day)
            {
                //灰色
                signBtn.GetComponent<UIWidget>()?.SetGray(true);
            }else
            {
                //亮
                signBtn.GetComponent<UIWidget>()?.SetGray(false);
            }
        }

        public override void Start()
        {
        }


        public override void OnDestory()
        {

        }
        public override void OnEnable(){
            UIEventListener.Get(signBtn).onClick += OnClickSign;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }
        public override void OnDisable(){
            if (itemList != null)
            {
                itemList.OnDisable();
            }
            UIEventListener.Get(signBtn).onClick -= OnClickSign;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            // Only the activity id is checked, so a claim on any day of this activity refreshes
            // every row.
            if (id == _info.id)
            {
                SetButtonState();
                RefreshAwardList(_def);
            }
        }

        private void OnClickSign(GameObject go)
        {
            ActivityLoginDayDefinition def = _def;
            // Clicks on an already claimed day do nothing.
            if (ActivityManager.IsGetAwardOver(_info,def))
            {
                return;
            }
            if(_info.step<def.day){
            //签到未满足
                UIManager.ShowFloatTips(LangDefined.GetText("未达到领取条件"));    
                return;
            }

            // The request is sent only while the activity is open; any other state shows a tip
            // instead.
            var state=ActivityManager.GetActivityOpenState(_info.id);
            if(state==ActivityOpenState.Activity){
                ActivityManager.ReqGetActivityAward(_info.id,def.subId);
            }else{
                UIManager.ShowFloatTips("活动未开始或已过期");
            }
        }
    }
}

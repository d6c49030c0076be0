/*
 * Extends the draw panel with an optional ten-draw button. It costs ten times the single-draw
 * price and asks the server for ten draws in one request, while spinning, landing and result
 * display are inherited unchanged.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityScratchCardRunPanel2 : ActivityScratchCardRunPanel
    {
        private GameObject _joinButton10;
        private ItemIconLoad _cost10;
        private UILabel _cost10Label;

        /// <summary>
        /// JoinButton10 and its cost icon are both optional; without them the ten-draw fields stay
        /// null and every method below skips them.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            Transform transform = this.transform.Find("JoinButton10");
            if (transform != null)
            {
                _joinButton10 = transform.gameObject;
                transform = transform.Find("CostIcon");
                if (transform != null)
                {
                    _cost10 = transform.AddComponent<ItemIconLoad>();
                    _cost10Label = _cost10.transform.Find("CostLabel").GetComponent<UILabel>();
                }
            }
        }

        public override void Init(ActivityInfo info)
        {
            // Runs after base.Init because _subDef, the first shown award entry, is set there; a
            // single cost of 20, for example, shows 200.
            base.Init(info);

            if (_cost10 != null && _subDef != null)
            {
                _cost10.Init(_subDef.costId);
                _cost10Label.text = (_subDef.costNum * 10).ToString();
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();

            if (_joinButton10 != null)
            {
                UIEventListener.Get(_joinButton10).onClick += OnJoin10Click;
            }
        }

        /// <summary>
        /// Detached after the base handlers, so a disabled panel keeps no click handler on either
        /// button.
        /// </summary>
        public override void OnDisable()
        {
            base.OnDisable();

            if (_joinButton10 != null)
            {
                UIEventListener.Get(_joinButton10).onClick -= OnJoin10Click;
            }
        }

        /// <summary>
        /// Uses the same checks and steps as the single draw, except that the balance must cover
        /// costNum * 10 and the request asks for 10 draws.
        /// </summary>
        private void OnJoin10Click(GameObject go)
        {
            if (_isPlaying)
            {
                if ((TimeManager.GetServerLocalDateTime() - _joinTime).TotalSeconds < 5)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("抽奖中,请稍后操作"), 1);
                    return;
                }
            }
            if (ItemManager.GetItemCount(_subDef.costId) < _subDef.costNum * 10)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当前{0}不足"), ItemDefined.GetInstance().GetItemName(_subDef.costId)), 1);
                return;
            }
            PropertyManager.OpenGet();
            PlayAmin(Ainm_Join);
            _joinTime = TimeManager.GetServerLocalDateTime();
            ActivityManager.ReqJoinActivity(activityInfo.id, 1, 10);
        }
    }
}

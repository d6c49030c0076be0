/*
 * Shows one reward cell of the hero-pairing activity and lets the player claim it. Init stores a
 * HeorPairInfo, and RefreshUI draws the award icon, grays and marks it once claimed. The effect
 * object and click collider are turned on only while the claim condition holds. A click re-checks
 * open state, claimed state and condition, showing a short tip for the first that fails, and
 * otherwise requests the award. The award event for the same id and subId redraws the cell.
 */
using Qingame;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    class RewardPairItem:IGameHotFixItemInterface
    {
        /// <summary>
        /// These three are looked up on the first RefreshUI rather than in Awake, and reused
        /// afterwards.
        /// </summary>
        private CommonIcon _icon;
        private GameObject _itemGo;

        private HeorPairInfo _pairInfo;
        
        private BoxCollider _boxCollider;

        public override void Awake()
        {
            
        }

        public void Init(HeorPairInfo pairInfo)
        {
            _pairInfo = pairInfo;

            RefreshUI();
        }

        private void RefreshUI()
        {
            if (_pairInfo == null)
            {
                return;
            }
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon"));
            }

            if (_itemGo == null)
            {
                _itemGo = transform.Find("Effect").gameObject;
            }

            if (_boxCollider == null)
            {
                _boxCollider = this.transform.GetComponent<BoxCollider>();
            }

            // The award's id, type and count set the icon; its tip is shown on press.
            UIUtil.UpdateIcon(_icon, _pairInfo.awardInfoDef.id, _pairInfo.awardInfoDef.type, _pairInfo.awardInfoDef.count, true, true, 0, _icon.gameObject, Enums.TipsTriggerType.Press, 2);
           
            // The cell starts hidden and unclickable, and is turned on below only when the award
            // can be claimed.
            _itemGo.gameObject.SetActive(false);

            _boxCollider.enabled = false;

            // A claimed award is marked and grayed; the return skips the un-graying at the end.
            bool isOver = ActivityManager.IsGetAwardOver(_pairInfo.def);
            if (isOver)
            {
             
                _icon.isSelect = true;
                _icon.SetGray(true);

                return;
            }
            else
            {
                _icon.isSelect = false;

                if (isCanGet())
                {
                    _itemGo.gameObject.SetActive(true);
                    _boxCollider.enabled = true;
                }
              

            }

            _icon.SetGray(false);
        }

        /// <summary>
        /// With para1 == 1, para2 lists subIds of other children, and every child with such a subId
        /// must have all its heroes active. For example, para2 of {2, 3} needs the heroes of both
        /// children 2 and 3. With para1 == 2 the definition's own para2 heroes are checked. Any
        /// other para1 counts as met.
        /// </summary>
        private bool isCanGet()
        {
            if (_pairInfo.def.para1 == 1)
            {
                for (var i = 0; i < _pairInfo.def.para2.Length; i++)
                {
                    for (var j = 0; j < _pairInfo.activityInfo.definition.childList.Count; j++)
                    {
                        ActivityHeroMarryDefintion definiton = _pairInfo.activityInfo.definition.childList[j] as ActivityHeroMarryDefintion;
                        if (definiton.subId != _pairInfo.def.para2[i])
                        {
                            continue;
                        }

                        if (!isHero(definiton.para2))
                        {
                            return false;
                        }
                    }
                }

            }
            else if(_pairInfo.def.para1 == 2)
            {
                if (!isHero(_pairInfo.def.para2))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Every hero in param2 must have been active at each rank entry marked display, which is
        /// stricter than the item row, where only the first such entry is shown. A null array or
        /// one shorter than two counts as met, and heroes without rank-up data are not checked.
        /// </summary>
        private bool isHero(uint[] param2)
        {

            if (param2 != null && param2.Length >= 2)
            {
                for (int i = 0; i < param2.Length; i++)
                {

                    var rankUpDefList = HeroUpgradeDefined.GetInstance().GetRankUpDefiendList(param2[i]);

                    if (rankUpDefList != null && rankUpDefList.Count > 0)
                    {
                        for (int j = 0; j < rankUpDefList.Count; j++)
                        {
                            HeroRankUpDefinition rankDefinition = rankUpDefList[j];
                            if (!rankDefinition.display)
                            {
                                continue;
                            }
                            bool isActive = HeroManager.IsEverActive(rankDefinition.uintId, (uint)rankDefinition.rank);
                            if (!isActive)
                            {
                                return false;
                            }

                        }
                    }
                }
            }

            return true;

        }


        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            UIEventListener.Get(transform).onClick -= this.OnRewardClick;

            TipsManager.UnRegister(_icon.gameObject);
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(transform).onClick += this.OnRewardClick;

            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        /// <summary>
        /// Both id and subId must match, so awards of other children of the same activity do not
        /// redraw this cell.
        /// </summary>
        private void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
            if (_pairInfo != null && _pairInfo.def != null && _pairInfo.def.id == id && _pairInfo.def.subId == subId)
            {
                RefreshUI();
            }
        }

        public override void Start()
        {
        }

        private void OnRewardClick(GameObject go)
        {
            if (_pairInfo == null || _pairInfo.def == null)
            {
                return;
            }

            // The checks run in this order, so an expired activity shows its tip even when the
            // award was already claimed.
            ActivityOpenState state = ActivityManager.GetActivityOpenState(_pairInfo.def.id);
            if (state != ActivityOpenState.Open)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动过期"), 1f);
                return;
            }

            if (ActivityManager.IsGetAwardOver(_pairInfo.def))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已领取奖励"), 1f);
                return;
            }

            if (!isCanGet())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("条件未达成"), 1f);
                return;

            }

            // The cell is not redrawn here; OnGetActivityAwardEvent does that when the matching
            // award event arrives.
            ActivityManager.ReqGetActivityAward(_pairInfo.def.id, _pairInfo.def.subId);

        }

    }
}

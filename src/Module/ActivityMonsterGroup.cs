/*
 * Drives one monster-hitting activity item. It has a MonsterController model, an HP bar, an award
 * button, and one-hit and ten-hit buttons. A button click checks the count of the first award item
 * and sends a join request with 1 or 10. OnHitSuccess, filtered to this definition's id and
 * monsterType, plays a sound and records the multiplier and whether HP reached zero. It then plays
 * the Spine attack animation, or goes straight to its end step when there is none. That end step
 * shows the critical label, plays death or hit on the controller and flashes the hit effect for
 * 0.3 seconds. The controller's animation-complete callback then refreshes the HP bar, shows
 * gained items and replays the entry after a death.
 */
using System.Collections;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityMonsterGroup : IGameHotFixItemInterface
    {
        private MonsterController controller;
        private UIProgressBar hpBar;
        private GameObject awardBtn;
        ActivityMonsterDefinition def;
        private GameObject unitClick;

        private TweenPosition enterTween;

        private BaseFloatObj float2;
        private BaseFloatObj float3;

        private UIGrid _grid;
        private GameObject _oneBtn;
        private GameObject _tenBtn;
        /// <summary>
        /// AttackAnimEnd reacts only when a completed track plays an animation with this name.
        /// </summary>
        public const string attackName = "baozhu";
        private Spine.Unity.SkeletonAnimation attackAnim;

        GameObject _model;
        GameObject parent;
        /// <summary>
        /// Renderers re-sorted by ResetSort each time UIPanel reports an order change.
        /// </summary>
        private Renderer[] _unitPs;

        GameObject hitEffect;
        Coroutine hitCor;


        private UIUnitResView _resView;

        public override void Awake()
        {
            this.unitClick = base.transform.Find("ClickModel").gameObject;
            this.hpBar = base.transform.Find("HPLabel/Bar").GetComponent<UIProgressBar>();
            this.awardBtn = base.transform.Find("AwardBtn").gameObject;
            var trans = base.transform.Find("UnitModel");
            // If UnitModel is inactive at Awake, the controller's time is set to 0.
            this.controller = MonsterController.AddController(trans.gameObject);
            if (!trans.gameObject.activeSelf)
            {
                this.controller.time = 0;
            }
            this.enterTween = trans.GetComponent<TweenPosition>();
            trans = base.transform.Find("FloatLabel/2bei");
            this.float2 = trans.GetComponent<BaseFloatObj>();
            trans = base.transform.Find("FloatLabel/3bei");
            this.float3 = trans.GetComponent<BaseFloatObj>();

            this.parent = base.transform.Find("Attack").gameObject;
            this.hitEffect = base.transform.Find("Effect").gameObject;
            hitEffect.SetActive(false);

            this._grid = base.transform.Find("Grid").GetComponent<UIGrid>();
            this._oneBtn = _grid.transform.Find("OneBtn").gameObject;
            this._tenBtn = _grid.transform.Find("TenBtn").gameObject;

            trans = base.transform.Find("ResView");
            if(trans != null)
                _resView = trans.AddComponent<UIUnitResView>();
        }

        public void Init(ActivityMonsterDefinition def)
        {
            // Set hands Attack/203a to SetParentAndLayer with the Attack object and hides it.
            // OnHitSuccess shows it again.
            this.Set(base.transform.Find("Attack/203a").gameObject);
            this.def = def;
            this.controller.Init(def.monsterId);
            // Removing before adding keeps one subscription when Init is called repeatedly. The
            // same applies to the Spine Complete handler below.
            this.controller.OnAnimComplete -= this.OnDeathComplete;
            this.controller.OnAnimComplete += this.OnDeathComplete;
            ShowCritical(0);
            RefreshUI();
            death = false;
            hitEffect.SetActive(false);
            if(attackAnim != null && attackAnim.state != null)
            {
                attackAnim.state.Complete -= AttackAnimEnd;
                attackAnim.state.Complete += AttackAnimEnd;
            }

            // The ten-hit button shows only when the definition's hp is exactly 1. Reposition then
            // reflows the grid around OneBtn.
            if(def.hp == 1)
            {
                _tenBtn.SetActive(true);
            }
            else
            {
                _tenBtn.SetActive(false);
            }
            _grid.Reposition();
            if (_resView != null)
            {
                // A monsterId of 0 clears the resource view instead of loading it.
                if (def.monsterId != 0)
                {
                    _resView.Init(def.monsterId, 90f);
                }
                else
                    _resView.Clear();
            }
        }



        public void RefreshUI()
        {
            // The float cast makes the division fractional, so 30 of 120 HP gives 0.25 rather than
            // 0.
            float value = (float)HotfixActivityManager.activityMonsterHandler.GetHP(def.id, def.monsterType) / def.hp;
            this.hpBar.value = value;
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.awardBtn).onClick += this.OnClickAwardBtn;
            UIEventListener.Get(_oneBtn).onClick += OnOneClick;
            UIEventListener.Get(_tenBtn).onClick += OnTenClick;
            HotfixActivityManager.activityMonsterHandler.OnHitSuccess += OnHitSuccess;
            HotfixActivityManager.activityMonsterHandler.OnRefreshNewMonster += OnRefreshNewMonster;
            UIPanel.OnUIPanelOrderChange += this.OnUIPanelOrderChange;
        }

        private void OnUIPanelOrderChange()
        {
            this.ResetSort();
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_oneBtn).onClick -= OnOneClick;
            UIEventListener.Get(_tenBtn).onClick -= OnTenClick;
            UIEventListener.Get(this.awardBtn).onClick -= this.OnClickAwardBtn;
            HotfixActivityManager.activityMonsterHandler.OnHitSuccess -= OnHitSuccess;
            HotfixActivityManager.activityMonsterHandler.OnRefreshNewMonster -= OnRefreshNewMonster;
            // The controller is disposed on disable, and the animation-complete hook is dropped
            // with it.
            this.controller.Dispose();
            this.controller.OnAnimComplete -= OnDeathComplete;
            if (hitCor != null)
            {
                Qingame.Utils.Tick.StopCoroutineInvoke(hitCor);
            }

            UIPanel.OnUIPanelOrderChange -= this.OnUIPanelOrderChange;
            if (attackAnim != null && attackAnim.state != null)
            {
                attackAnim.state.Complete -= AttackAnimEnd;
            }
        }

        /// <summary>
        /// Needs at least 10 of the first award item and requests 10 hits. OnOneClick below needs 1
        /// and requests 1.
        /// </summary>
        private void OnTenClick(GameObject go)
        {
            if(ItemManager.GetItemCount(def.awardList[0].id) < 10)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}数量不足！"), ItemDefined.GetInstance().GetItemName(def.awardList[0].id)), 1f);
                return;
            }
            PropertyManager.OpenGet();
            HotfixActivityManager.activityMonsterHandler.ReqJoninActivity(def.id,def.subId,1,def.monsterType,10);
        }

        private void OnOneClick(GameObject go)
        {
            if (ItemManager.GetItemCount(def.awardList[0].id) < 1)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}数量不足！"), ItemDefined.GetInstance().GetItemName(def.awardList[0].id)), 1f);
                return;
            }
            PropertyManager.OpenGet();
            HotfixActivityManager.activityMonsterHandler.ReqJoninActivity(def.id, def.subId, 1, def.monsterType, 1);
        }

        private void OnRefreshNewMonster(uint activityId,int monsterType)
        {
            if(activityId == def.id && monsterType == def.monsterType)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// Multiplier of the latest matching hit. ShowAttackAnimEnd reads it after the attack
        /// animation finishes.
        /// </summary>
        int multi;
        private void OnHitSuccess(uint activityId, int monsterType, int multi)
        {
            if (activityId == def.id && monsterType == def.monsterType)
            {
                SoundManager.StopPanelAudio();
                SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("activityMonsterPanelSound"), false, 0.3f);
                this.multi = multi;
                // HP of zero or below marks this hit as the killing one, so the end step plays
                // death instead of hit.
                if (HotfixActivityManager.activityMonsterHandler.GetHP(def.id, def.monsterType) <= 0)
                {
                    death = true;
                }
                else
                {
                    death = false;
                }
                if (attackAnim != null && attackAnim.state != null)
                {
                    // Resetting the pose and clearing track 0 restarts the attack from its first
                    // frame even mid-play. It is set not to loop.
                    attackAnim.skeleton.SetToSetupPose();
                    attackAnim.state.ClearTrack(0);
                    attackAnim.state.SetAnimation(0, attackName, false);
                }
                else
                {
                    ShowAttackAnimEnd();
                }
                // The attack object hidden by Set becomes visible for each matching hit.
                _model.SetActive(true);
            }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Handles every completed controller animation. Each one refreshes the HP bar. "hit" then
        /// shows the gained items. "death" shows the items, calls Enter and replays the entry tween
        /// from its start. Other names only refresh.
        /// </summary>
        private void OnDeathComplete(string anim)
        {
            this.RefreshUI();
            if (anim == "hit")
            {
                PropertyManager.ShowItemList("", 1);
                return;
            }
            if (anim == "death")
            {
                PropertyManager.ShowItemList("", 1);
                this.controller.Enter();
                if (this.enterTween != null)
                {
                    this.enterTween.ResetToStart();
                    this.enterTween.PlayForward();
                }
            }
        }

        private void OnClickAwardBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityMonsterAwardPanel, this.def);
        }

        /// <summary>
        /// A multiplier of 2 shows the 2x label and 3 the 3x label; any other value hides both.
        /// Init passes 0 to clear them.
        /// </summary>
        void ShowCritical(int multi)
        {
            if (multi == 2)
            {
                float2.ShowText();
                float3.Hide();
            }
            else if(multi == 3)
            {
                float3.ShowText();
                float2.Hide();
            }
            else
            {
                float2.Hide();
                float3.Hide();
            }

        }

        /// <summary>
        /// Complete fires for every animation on this state, so only the attack animation's end
        /// moves on to the hit step.
        /// </summary>
        private void AttackAnimEnd(Spine.TrackEntry trackEntry)
        {
            Debug.LogWarning(trackEntry.Animation.Name + multi.ToString());
            if (trackEntry.Animation.Name == attackName)
            {
                ShowAttackAnimEnd();
            }
        }

        private void ShowAttackAnimEnd()
        {
            ShowCritical(multi);
            if (death)
            {
                this.controller.Death();
            }
            else
            {
                this.controller.Hit();
            }
            hitEffect.SetActive(true);
            // Kept so OnDisable can stop the coroutine that hides the effect.
            hitCor = Qingame.Utils.Tick.StartCoroutineInvoke(BoomEffect());
        }

        /// <summary>
        /// Set in OnHitSuccess and read in ShowAttackAnimEnd; Init resets it to false.
        /// </summary>
        bool death;

        IEnumerator BoomEffect()
        {
            yield return new WaitForSeconds(0.3f);
            hitEffect.SetActive(false);
        }

        void Set(GameObject gameObject)
        {
            _model = gameObject;
            Qingame.Utils.TransformUtil.SetParentAndLayer(parent, _model);
            _model.SetActive(false);
        }

        void ResetSort()
        {
            // Places each cached renderer 3 above the nearest parent UIPanel, so panel order 4
            // gives 7. With no parent panel, nothing changes.
            UIPanel _panel = this.gameObject.GetComponentInParent<UIPanel>();
            if (_panel == null)
                return;
            int order = _panel.sortingOrder + 3;
            if (_unitPs != null)
            {
                for (int i = 0; i < _unitPs.Length; i++)
                {
                    var render = _unitPs[i];
                    if (render != null)
                    {
                        render.sortingOrder = order;
                    }
                }
            }
        }
    }
}

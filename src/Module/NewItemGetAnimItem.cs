/*
 * Plays a fly-to-target animation for one acquired item, choosing one of three paths by item id.
 * Init must run before PlayAnim: it stores the world-space target, clears every callback, hides
 * all animated objects and loads the icon for the chosen path. Ids equal to GOLD_ID or SILVER_ID
 * stagger the position tweens under Gold, and HEAD_ID staggers the NewItemGetBezierAnim children
 * under BezierAnim. Any other id flies the single CommonIcon under Icon. Each path uses Tick
 * coroutines that wait, start the tween, wait for its duration and then raise the finish
 * callbacks, and OnDisable stops any that are still pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Dalnoro.App.Loader;
using Dalnoro.App.UI;

using Dalnoro.Enums;

using Dalnoro.Hotfix;

using Debugger = Qingame.Utils.Debugger;

using Tick = Qingame.Utils.Tick;

namespace Dalnoro.Module
{
    public class NewItemGetAnimItem : IGameHotFixItemInterface
    {
        private const uint GOLD_ID = 1;

        private const uint SILVER_ID = 2;

        private const uint HEAD_ID = 5;

        private const string ATLAS_PATH = "Icon/Prop";

        private ItemGetAnimInfo info;

        private CommonIcon icon;

        private GameObject gold;

        private GameObject bezier;
        /// <summary>
        /// Position tweens of the direct children of Gold that carry one, in child order. That
        /// order sets each tween's start delay and decides which one counts as first and which as
        /// last.
        /// </summary>
        private List<TweenPosition> goldTweenList = new List<TweenPosition>();
        /// <summary>
        /// Coroutines started by PrePlayGoldAnim, kept so that OnDisable can stop them.
        /// </summary>
        private List<Coroutine> goldAnimCoroutineList = new List<Coroutine>(); 
        /// <summary>
        /// Seconds between successive staggered starts, in both the gold path and the Bezier path.
        /// </summary>
        private float animSequenceInterval = 0.1f;
        /// <summary>
        /// Filled on the first Init from the BezierAnim children.
        /// </summary>
        private List<NewItemGetBezierAnim> bezierAnims = new List<NewItemGetBezierAnim>();
        private List<Coroutine> bezierAnimCoroutineList = new List<Coroutine>(); 
        /// <summary>
        /// World-space target, converted into each tween's parent space when that tween starts.
        /// </summary>
        private Vector3 endPos;

        /// <summary>
        /// Raised after the bag tween's duration has passed, before OnFinish.
        /// </summary>
        public Action OnBagFinish;

        /// <summary>
        /// Raised with true when the first Bezier item lands and with false when the last one
        /// lands, so a single item raises both.
        /// </summary>
        public Action<bool> OnHeadFirstOrLastFinish;

        /// <summary>
        /// The first argument is true for the first coin and false for the last. The second is true
        /// for GOLD_ID and false for SILVER_ID.
        /// </summary>
        public Action<bool, bool> OnGoldFirstOrLasFinish;


        /// <summary>
        /// Raised once per run, either after the bag tween or when the last gold or Bezier item
        /// lands.
        /// </summary>
        public Action OnFinish;

        private TweenPosition bagTweener;
        private Coroutine bagAnimCoroutine; 
       

        public override void Awake()
        {
            // Keeps the icon placeholder hidden until Init fills it.
            Transform iconTransform = transform.Find("Icon/CommonIcon");
            if (iconTransform != null)
            {
                iconTransform.gameObject.SetActive(false);
            }

            // The Icon node itself is what moves in the bag path; the CommonIcon created in Init
            // sits on this same node.
            bagTweener = transform.Find("Icon").GetComponent<TweenPosition>(); 

            gold = transform.Find("Gold").gameObject;
            int numChildren = gold.transform.childCount;
            goldTweenList.Clear();
            for (int i = 0; i < numChildren; i++)
            {
                // Children without a TweenPosition are skipped and never animate.
                TweenPosition tweenPosition = gold.transform.GetChild(i).GetComponent<TweenPosition>();
                if (tweenPosition != null)
                {
                    goldTweenList.Add(tweenPosition);
                }
            }

            bezier = transform.Find("BezierAnim").gameObject;
        }

        public void Init(ItemGetAnimInfo info, Vector3 endPos)
        {
            // Each BezierAnim child gets a HotfixItem that hosts a NewItemGetBezierAnim. Children
            // whose panel is not of that type are left out of the list.
            if (bezierAnims.Count <= 0)
            {
                int numChildren = bezier.transform.childCount;
                bezierAnims.Clear();
                for (int i = 0; i < numChildren; i++)
                {
                    var hotfixItem = bezier.transform.GetChild(i).AddComponent<HotfixItem>();
                    hotfixItem.InitWithHotfixName(typeof(NewItemGetBezierAnim).Name);
                    NewItemGetBezierAnim anim = hotfixItem.panel as NewItemGetBezierAnim;
                    if (anim != null)
                    {
                        bezierAnims.Add(anim);
                    }
                }
            }

            this.info = info;
            this.endPos = endPos;
            // Init clears every callback, so listeners must be attached after Init and before the
            // animation ends.
            OnBagFinish = null;
            OnFinish = null;
            OnHeadFirstOrLastFinish = null;
            OnGoldFirstOrLasFinish = null;
            // All three paths start hidden; each tween is shown only when its delayed coroutine
            // starts it.
            bagTweener.gameObject.SetActive(false);
            for (int index = 0; index < goldTweenList.Count; index++)
            {
                goldTweenList[index].gameObject.SetActive(false);
            }

            for (int index = 0; index < bezierAnims.Count; index++)
            {
                bezierAnims[index].gameObject.SetActive(false);
            }

            if (info.id == GOLD_ID || info.id == SILVER_ID)
            {
                SetIcon(info.id);
                return;
            }

            if (info.id == HEAD_ID)
            {
                BezierSetIcon(info.id);
                return;
            }

            // The CommonIcon is added to the Icon node once and reused by later Init calls.
            if (icon == null)
            {
                bagTweener.gameObject.SetActive(true);
                icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
            }
            bagTweener.gameObject.SetActive(false);
            UIUtil.UpdateIcon(icon, info.id, info.type, info.count, true, true, 0, null, TipsTriggerType.PressDown, 2);

        }

        /// <summary>
        /// Uses the same id test as Init, so it must follow an Init with the same info. The delay
        /// is the number of seconds before the first item moves.
        /// </summary>
        public void PlayAnim(float delay)
        {
            if (info.id == GOLD_ID || info.id == SILVER_ID)
            {
                PrePlayGoldAnim(delay);
                return;
            }

            if (info.id == HEAD_ID)
            {
                PrePlayBezierAnim(delay);
                return;
            }

            PrePlayBagAnim(delay);
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            // Stopping the coroutines here means a disabled item raises no further callbacks from
            // pending waits.
            if (bagAnimCoroutine != null)
            {
                Tick.StopCoroutineInvoke(bagAnimCoroutine);
                bagAnimCoroutine = null;
            }

            for (int i = 0; i < goldAnimCoroutineList.Count; i++)
            {
                if (goldAnimCoroutineList[i] != null)
                {
                    Tick.StopCoroutineInvoke(goldAnimCoroutineList[i]);
                }
            }

            goldAnimCoroutineList.Clear();

            for (int i = 0; i < bezierAnimCoroutineList.Count; i++)
            {
                if (bezierAnimCoroutineList[i] != null)
                {
                    Tick.StopCoroutineInvoke(bezierAnimCoroutineList[i]);
                }
            }

            bezierAnimCoroutineList.Clear();
        }
     
        private void PrePlayBagAnim(float delay)
        {
            // Stored so that OnDisable can stop it.
            bagAnimCoroutine = Tick.StartCoroutineInvoke(PlayBagAnimCoroutine(bagTweener, delay));
        }

        /// <summary>
        ///  播放飞向背包的动画
        /// </summary>
        private IEnumerator PlayBagAnimCoroutine(TweenPosition t, float time)
        {
          
            yield return new WaitForSeconds(time);
            PlayBagAnim(t);

            // The finish callbacks depend on this wait rather than on a tween event, so stopping
            // the coroutine also cancels them.
            yield return new WaitForSeconds(t.duration);
            DispathBagFinish();
        }

        private void PlayBagAnim(TweenPosition t)
        {
            t.gameObject.SetActive(true);
            // Icon is a direct child of this transform, so this transform's space is the tween's
            // local space.
            t.to = transform.InverseTransformPoint(endPos);
            // Resetting first makes a replay start from the tween's from position, not from
            // wherever the last run stopped.
            t.ResetToStart();
            t.PlayForward();
        }

        /// <summary>
        /// 通知飞向背包的动画结束
        /// </summary>
        private void DispathBagFinish()
        {
            bagTweener.gameObject.SetActive(false);
            // The icon is hidden first, then OnBagFinish runs, then OnFinish.
            OnBagFinish?.Invoke();
            DispatchFinish();
        }

        private void PrePlayGoldAnim(float delay)
        {
            for (int i = 0; i < goldTweenList.Count; i++)
            {
                TweenPosition tween = goldTweenList[i];
                // Example: with a delay of 0.5 and three coins, the coins start at 0.5, 0.6 and
                // 0.7 seconds. Index 0 is first and index 2 is last; with one coin, that coin is
                // both.
                Coroutine animCoroutine = Tick.StartCoroutineInvoke(PlayGoldAnimCoroutine(tween,
                    delay + i * animSequenceInterval, i == 0, i == goldTweenList.Count - 1));
                goldAnimCoroutineList.Add(animCoroutine);
            }
        }

        /// <summary>
        /// 播放Gold动画
        /// </summary>
        private IEnumerator PlayGoldAnimCoroutine(TweenPosition t,float time,  bool isFirst, bool isLast)
        {
            yield return new WaitForSeconds(time);
            PlayGoldAnim(t, isFirst, isLast);

            yield return new WaitForSeconds(t.duration);
            DispatchGoldFinish(t.gameObject, isFirst, isLast);
        }

        private void PlayGoldAnim(TweenPosition t, bool isFirst, bool isLast)
        {
            t.gameObject.SetActive(true);
            // Coins are children of Gold, so the target is expressed in Gold's local space.
            t.to = gold.transform.InverseTransformPoint(endPos);
            t.ResetToStart();
            t.PlayForward();
            int childCount = t.transform.childCount;
            // Every UITweener on each direct child of the coin is also restarted, so nested
            // effects replay along with the move.
            for (var index = 0; index < childCount; index++)
            {
                var child = t.transform.GetChild(index);
                var uiTweens =  child.GetComponents<UITweener>();
                if (uiTweens != null)
                {
                    foreach (var uiTween in uiTweens)
                    {
                        uiTween.ResetToStart();
                        uiTween.PlayForward();
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the gold and Bezier paths. It hides the landed item and turns the first and
        /// last flags into the callback that matches the item's id.
        /// </summary>
        private void DispatchGoldFinish(GameObject go, bool isFirst, bool isLast)
        {
            go.SetActive(false);
            if (isFirst)
            {
                if (info.id == GOLD_ID || info.id == SILVER_ID)
                {
                    OnGoldFirstOrLasFinish?.Invoke(true, info.id == GOLD_ID);
                }
                else if (info.id == HEAD_ID)
                {
                    OnHeadFirstOrLastFinish?.Invoke(true);
                }
            }

            if (isLast)
            {
                // OnFinish fires before the last-item callback.
                DispatchFinish();
                if (info.id == GOLD_ID || info.id == SILVER_ID)
                {
                    OnGoldFirstOrLasFinish?.Invoke(false, info.id == GOLD_ID);
                } else if (info.id == HEAD_ID)
                {
                    OnHeadFirstOrLastFinish?.Invoke(false);
                }
            }
        }

        /// <summary>
        /// 通知整个动画播放完成
        /// </summary>
        private void DispatchFinish()
        {
            OnFinish?.Invoke();
        }


        /// <summary>
        /// 设置金币银币的图片
        /// </summary>
        private void SetIcon(uint id)
        {
            // Every coin gets the same icon, loaded by id from ATLAS_PATH.
            for (int index = 0; index < goldTweenList.Count; index++)
            {
                UITexture tex = goldTweenList[index].GetComponentInChildren<UITexture>();
                if (tex == null)
                {
                    // A coin without a UITexture ends the loop, so the coins after it keep
                    // whatever texture they had.
                    Debugger.LogError($"没有UITexture组件,{goldTweenList[index].gameObject}");
                    return;
                }

                IconLoad load = tex.GetComponent<IconLoad>();
                if (load == null)
                {
                    // The IconLoad is added once per texture and reused on later Init calls.
                    load = tex.transform.AddComponent<IconLoad>();
                    load.tex = tex;
                }

                load.Init(ATLAS_PATH, id);
            }
        }


        private void PrePlayBezierAnim(float delay)
        {
            for (int i = 0; i < bezierAnims.Count; i++)
            {
                NewItemGetBezierAnim anim = bezierAnims[i];
                // Uses the same stagger as the gold path.
                Coroutine animCoroutine = Tick.StartCoroutineInvoke(PlayBezierAnimCoroutine(anim,
                    delay + i * animSequenceInterval, i == 0, i == bezierAnims.Count - 1));
                bezierAnimCoroutineList.Add(animCoroutine);
            }
        }

        /// <summary>
        /// 播放Bezier动画
        /// </summary>
        private IEnumerator PlayBezierAnimCoroutine(NewItemGetBezierAnim t, float time, bool isFirst, bool isLast)
        {
            yield return new WaitForSeconds(time);
            PlaBezierAnim(t, isFirst, isLast);

            // t.duration is read only after PlaBezierAnim, because the Init call there copies it
            // from the Curve tween.
            yield return new WaitForSeconds(t.duration);
            // Reuses the gold dispatch, whose HEAD_ID branch raises OnHeadFirstOrLastFinish.
            DispatchGoldFinish(t.gameObject, isFirst, isLast);
        }
        private void PlaBezierAnim(NewItemGetBezierAnim t, bool isFirst, bool isLast)
        {
            t.gameObject.SetActive(true);
            // Bezier items are children of BezierAnim, and NewItemGetBezierAnim sets its own
            // localPosition, so the target is expressed in BezierAnim's space.
            t.Init(bezier.transform.InverseTransformPoint(endPos));
            t.PlayAnim();
        }

        /// <summary>
        /// 设置贝塞尔动画物品的图片
        /// </summary>
        private void BezierSetIcon(uint id)
        {
            for (int index = 0; index < bezierAnims.Count; index++)
            {
                // Follows the same loading rules as SetIcon, applied to the Bezier items.
                UITexture tex = bezierAnims[index].transform.GetComponentInChildren<UITexture>();
                if (tex == null)
                {
                    Debugger.LogError($"没有UITexture组件,{bezierAnims[index].gameObject}");
                    return;
                }

                IconLoad load = tex.GetComponent<IconLoad>();
                if (load == null)
                {
                    load = tex.transform.AddComponent<IconLoad>();
                    load.tex = tex;
                }

                load.Init(ATLAS_PATH, id);
            }
        }

        /// <summary>
        /// 是否为背包动画
        /// </summary>
        private bool IsBagAnim()
        {
            if (info == null)
            {
                return false;
            }

            return info.id != GOLD_ID && info.id != SILVER_ID && info.id != HEAD_ID;
        }

        #region 生命周期

        public override void Start()
        {
           
        }

        public override void OnDestory()
        {
           
        }
       

        #endregion
    }
}

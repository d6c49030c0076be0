/*
 * Plays a short fly-to animation of item icons from one object to another.
 * TaixuMirageResourceGetAnimGroup wraps each child as a TaixuMirageResourceGetItem and plays one
 * of them by index, and its static moveTime and apearTime set the timing for every item. Each item
 * picks a jittered start, tweens its position to the target while the icon drifts by a random
 * offset, fades over the whole time, and hides itself on a Tick timeout.
 */
namespace Dalnoro.Module
{
    using Hotfix;
    using UI;
    using App.Util;
    using UnityEngine;
    using Qingame.Utils;
    using System.Collections.Generic;
    using Dalnoro.App.UI;
    public class TaixuMirageResourceGetAnimGroup : IGameHotFixItemInterface
    {

        public List<TaixuMirageResourceGetItem> list = new List<TaixuMirageResourceGetItem>();
        /// <summary>
        /// Shared by all items: the position tweens wait apearTime and then move for moveTime, and
        /// the fade runs for their sum, 1.53 s with these values.
        /// </summary>
        public static float moveTime = 1.33f;
        public static float apearTime = 0.2f;

        public override void Awake()
        {
            Transform parent = transform;

            var panel = transform.GetComponent<UIPanel>();
            for (int i = 0; i < parent.childCount; i++)
            {

                // Item order follows child order, so PlayAnim's index selects the child at that
                // position.
                var re = parent.GetChild(i).AddHotfixItemComponent<TaixuMirageResourceGetItem>();
                list.Add(re);
            }

            // The group's own UIPanel gets order offset 2.
            UIUtil.UpdatePanelOrder(panel, 2);
        }
        /// <summary>
        /// An index at or past the item count is ignored, so callers may ask for more icons than
        /// there are children.
        /// </summary>
        public void PlayAnim(int index,GameObject starposGo,GameObject endPosGo)
        {

            if(list!=null && list.Count > index)
            {
               
                list[index].Play(index,starposGo,endPosGo);
            }
            
        }
        /// <summary>
        /// 特殊情景下重置回去
        /// </summary>
        public void Reset()
        {
            foreach (var item in list)
            {
                item.Reset();
            }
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

    
    public class TaixuMirageResourceGetItem : IGameHotFixItemInterface
    {
        public ItemIconLoad icon;
        public TweenPosition mainPosTween;
        public TweenPosition offsetPosTween;
        public TweenAlpha alphaTween;

        /// <summary>
        /// Half-widths for the random offsets. Because UnityEngine.Random.Range with ints excludes
        /// the maximum, the start jitter ranges from -10 to 9 and the icon's move offset from -50
        /// to 49 on each axis.
        /// </summary>
        public int startPosOffset = 10;
        public int moveOffset = 50;

        public override void Awake()
        {
            alphaTween = transform.GetComponent<TweenAlpha>();
            mainPosTween=transform.GetComponent<TweenPosition>();
            offsetPosTween = transform.Find("ItemIcon").GetComponent<TweenPosition>();
            icon= transform.Find("ItemIcon").GetOrAddHComponent<ItemIconLoad>();
        }
        public void Play(int index, GameObject starposGo, GameObject endPosGo)
        {
            this.gameObject.SetActive(true);
            icon.Init(1);
       
            float totalTime = TaixuMirageResourceGetAnimGroup.moveTime + TaixuMirageResourceGetAnimGroup.apearTime;
            mainPosTween.duration = TaixuMirageResourceGetAnimGroup.moveTime;
            mainPosTween.delay = TaixuMirageResourceGetAnimGroup.apearTime;
            offsetPosTween.duration = TaixuMirageResourceGetAnimGroup.moveTime;
            offsetPosTween.delay = TaixuMirageResourceGetAnimGroup.apearTime;
            alphaTween.duration = totalTime;

            // The start and end are captured by moving the item to each object and calling
            // SetStartToCurrentValue and SetEndToCurrentValue. ResetToStart then puts it back at
            // the start before playing.
            this.transform.position = starposGo.transform.position;

            int startX = UnityEngine.Random.Range(-startPosOffset, startPosOffset);
            int startY = UnityEngine.Random.Range(-startPosOffset, startPosOffset);
            // The jitter is added in local space after placement at the start object's world
            // position.
            this.transform.localPosition += new Vector3(startX, startY);

            mainPosTween.SetStartToCurrentValue();

            int moveX = UnityEngine.Random.Range(-moveOffset, moveOffset);
            int moveY = UnityEngine.Random.Range(-moveOffset, moveOffset);
            offsetPosTween.to = new Vector3(moveX, moveY, 0);

            this.transform.position = endPosGo.transform.position;
            mainPosTween.SetEndToCurrentValue();

            mainPosTween.ResetToStart();
            offsetPosTween.ResetToStart();
            alphaTween.ResetToStart();
            mainPosTween.PlayForward();
            offsetPosTween.PlayForward();
            alphaTween.PlayForward();
            // Removing first restarts the timer when Play runs again before the last run has
            // ended, so the item hides totalTime after the latest call.
            Tick.RemoveTimeoutInvoke(TimeOut);
            Tick.AddTimeoutInvoke(TimeOut, totalTime);
        }
        public void Reset()
        {
            this.gameObject.SetActive(false);
        }
        public override void OnEnable()
        {

        }

        public override void OnDisable()
        {
            // Drops any pending timeout so it does not fire while the item is inactive.
            Tick.RemoveTimeoutInvoke(TimeOut);
        }


        public void TimeOut()
        {
            this.gameObject.SetActive(false);
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}

/*
 * Plays the reward pop-up: each received item flies from a grid toward a target. Items with ids 1,
 * 2 and 5 go to the gold, diamond and head anchors; every other id goes to the bag anchor. Init
 * sorts and trims the list, reuses or creates item views and hooks their events, and starts them
 * with staggered delays. It opens the bag only when a non-special item is present. Item events
 * start or stop looping particles and the bag bounce, and OnItemFinish counts finished items down.
 * OnUpdate runs every late frame while enabled; it restarts flagged particles and hides the module
 * once all items are done and every effect has stopped.
 */
#region using

using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Animation = UnityEngine.Animation;

#endregion

namespace Dalnoro.Module
{
    public class NewItemGetAnimPanel : IGameHotFixPanelInterface
    {
        // ReSharper disable once InconsistentNaming
        private List<NewItemGetAnimItem> itemList = new List<NewItemGetAnimItem>();
        private GameObject RIGHT_BOTTOM;
        private GameObject RIGHT_Top;
        private List<ItemGetAnimInfo> infoList;
        private GameObject ItemGameObject;
        private UIGrid grid;
        private Transform headPos;
        private Transform goldPos;
        private Transform diamondPos;
        private Transform bagPos;

        /// <summary>
        /// Awake takes the first TweenScale on BagPos as the enter bounce and the second as the
        /// open scale, so the component order on that node matters.
        /// </summary>
        private TweenScale bagEnterScale;
        private TweenScale bagOpenScale;
        private TweenAlpha bagOpenAlpha;
        private GameObject bagEffect;

        private ParticleSystem headParticle;

        private ParticleSystem goldParticle;

        private ParticleSystem diamondParticle;

        /// <summary>
        /// While set, OnUpdate replays the matching particle each time it stops, making it loop.
        /// </summary>
        private bool playHeadPartilce;
        private bool playGoldParticle;
        private bool playDiamondParticle;
        
        /// <summary>
        /// Number of item animations still running; OnItemFinish counts it down.
        /// </summary>
        private int curPlayNum;
        /// <summary>
        /// Set once every item has finished; OnUpdate then waits for the effects to stop before
        /// hiding the module.
        /// </summary>
        private bool startCheckEnd = false;
        
        /// <summary>
        /// Seconds between item start times; delay is the start offset of the first item.
        /// </summary>
        private float interval = 0.2f;
        private float delay = 0.2f;

        public override void Awake()
        {
            transform.GetComponent<BaseAdaptiveMaskPanel>().maskEnabled = false;

            RIGHT_BOTTOM = transform.Find("RIGHT_BOTTOM").gameObject;
            RIGHT_Top = transform.Find("RIGHT_Top").gameObject;
            ItemGameObject = transform.GetComponent<PrefabMount>().GetGameObject("NewItemGetAnimItem");
            grid = transform.Find("Grid").GetComponent<UIGrid>();
            headPos = transform.Find("HeadPos").transform;
            goldPos = RIGHT_Top.transform.Find("GoldPos").transform;
            diamondPos = RIGHT_Top.transform.Find("DiamondPos").transform;
            bagPos = RIGHT_BOTTOM.transform.Find("BagPos").transform;

            bagEnterScale = bagPos.GetComponents<TweenScale>()[0];
            bagOpenScale = bagPos.GetComponents<TweenScale>()[1];
            bagOpenAlpha = bagPos.GetComponent<TweenAlpha>();

            bagEffect = bagPos.Find("Effect").gameObject;

            headParticle = headPos.Find("Effect1").GetComponentInChildren<ParticleSystem>();
            goldParticle = goldPos.Find("Effect1").GetComponentInChildren<ParticleSystem>();
            diamondParticle = diamondPos.Find("Effect1").GetComponentInChildren<ParticleSystem>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            UIManager.SetAnchor(RIGHT_BOTTOM, UIAdaptType.RIGHT_BOTTOM, 0, 0, true, UIRect.AnchorUpdate.OnEnable);
            UIManager.SetAnchor(RIGHT_Top, UIAdaptType.RIGHT_TOP, 0, 0, true, UIRect.AnchorUpdate.OnEnable);


            if (obj == null)
            {
                // A null payload only re-anchors the corners; item state and effects are left as
                // they were.
                return;
            }

            startCheckEnd = false;
            playGoldParticle = false;
            playHeadPartilce = false;
            playDiamondParticle =false;
            
            // Flags and particles are reset before a new run so effects from a previous show do
            // not carry over.
            headParticle.Stop();
            goldParticle.Stop();
            diamondParticle.Stop();
            
            infoList = obj as List<ItemGetAnimInfo>;

            // All existing item views start hidden; only the first infoList.Count are re-enabled
            // below, so surplus views stay inactive.
            NGUITools.SetActiveChildren(grid.gameObject, false);

            infoList = Filter(infoList);

            for (int i = 0; i < infoList.Count; i++)
            {
                NewItemGetAnimItem item = null;
                if (itemList.Count <= i)
                {
                    // A new view is created only when the pool of views is smaller than the list;
                    // its hotfix panel is initialized only if the prefab has not done so already.
                    var go = NGUITools.AddChild(grid.gameObject, ItemGameObject);
                    HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
                    if (hotfixItem.panel == null)
                    {
                        hotfixItem.InitWithHotfixName(typeof(NewItemGetAnimItem).Name);
                    }

                    item = hotfixItem.panel as NewItemGetAnimItem;

                    itemList.Add(item);
                }
                else
                {
                    item = itemList[i];
                    item.gameObject.SetActive(true);
                }

                item.Init(infoList[i], GetEndPos(infoList[i]));

                // Removing before adding keeps a reused view from holding duplicate handlers
                // across runs.
                item.OnBagFinish -= OnBagFinish;
                item.OnGoldFirstOrLasFinish -= OnGoldFirstOrLastFinish;
                item.OnHeadFirstOrLastFinish -= OnHeadFirstOrLastFinish;
                
                item.OnBagFinish += OnBagFinish;
                item.OnGoldFirstOrLasFinish += OnGoldFirstOrLastFinish;
                item.OnHeadFirstOrLastFinish += OnHeadFirstOrLastFinish;
            }

            grid.Reposition();

            curPlayNum = 0;

            // Only active views are played and counted, and the stagger uses the view's list
            // position, e.g. the third view starts at 0.2 + 2 * 0.2 = 0.6 s.
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].gameObject.activeInHierarchy)
                {
                    curPlayNum++;
                    itemList[i].PlayAnim(delay + i * interval);
                    itemList[i].OnFinish -= OnItemFinish;
                    itemList[i].OnFinish += OnItemFinish;
                }
            }



            bagPos.gameObject.SetActive(false);
            // The bag anchor opens only when at least one item is headed for the bag.
            if (HasBagItem())
            {
                bagPos.gameObject.SetActive(true);
                bagOpenScale.ResetToBeginning();
                bagOpenScale.PlayForward();
                bagOpenAlpha.ResetToBeginning();
                bagOpenAlpha.PlayForward();
            }
            else
            {
               bagPos.gameObject.SetActive(false);
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
            Tick.RemoveFrameLateInvoke(OnUpdate);
        }

        public override void OnDisable()
        {
            bagEffect.SetActive(false);
            bagEnterScale.ResetToStart();
            Tick.RemoveFrameLateInvoke(OnUpdate);
        }

        public override void OnEnable()
        {
            // The late-frame tick is added on enable and removed on both disable and destroy, so
            // OnUpdate runs only while the panel is enabled.
            Tick.AddFrameLateInvoke(OnUpdate);
        }

        public override void Start()
        {
        }

        private Vector3 GetEndPos(ItemGetAnimInfo info)
        {
            if (info.id == 1)
            {
                return goldPos.position;
            }

            if (info.id == 2)
            {
                return diamondPos.position;
            }

            if (info.id == 5)
            {
                return headPos.position;
            }

            return bagPos.position;
        }

        /// <summary>
        /// When the count reaches zero the end check starts; reaching zero more than once only sets
        /// the flag again.
        /// </summary>
        private void OnItemFinish()
        {
            curPlayNum--;
            if (curPlayNum <= 0)
            {
                startCheckEnd = true;
            }
        }

        #region 各种动效

        void OnBagFinish()
        {
            // Every bag arrival plays a click sound and restarts the bag bounce.
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("Click"), false, 0.3f);
            PlayBagEnterAnim();
        }

        void OnHeadFirstOrLastFinish(bool firstOrLast)
        {
            // true starts the head particle and keeps it looping through OnUpdate; false only
            // clears the flag, so the current cycle plays out.
            if (firstOrLast)
            {
                headParticle.Play();
                playHeadPartilce = true;
            }
            else
            {
                playHeadPartilce = false;
            }
        }

        void OnGoldFirstOrLastFinish(bool firstOrLast, bool isGold)
        {
            // isGold picks the gold particle, otherwise the diamond one; firstOrLast starts or
            // stops looping as in the head handler.
            if (isGold)
            {
                if (firstOrLast)
                {
                    goldParticle.Play();
                    playGoldParticle = true;
                }
                else
                {
                    playGoldParticle = false;
                }
            }
            else
            {
                if (firstOrLast)
                {
                    diamondParticle.Play();
                    playDiamondParticle = true;
                }
                else
                {
                    playDiamondParticle = false;
                }
            }
        }

        private void PlayBagEnterAnim()
        {
            bagEnterScale.ResetToBeginning();
            bagEnterScale.PlayForward();
            // Toggling off then on restarts the bag effect even if it is already active.
            bagEffect.SetActive(false);
            bagEffect.SetActive(true);
        }
        private void OnUpdate()
        {
            // The module hides only after all items finish, the bag bounce tween has disabled
            // itself and all three particles are stopped.
            if (startCheckEnd && !bagEnterScale.enabled && headParticle.isStopped && goldParticle.isStopped && diamondParticle.isStopped)
            {
                startCheckEnd = false;
                UIManager.HideModule("NewItemGetAnimPanel");
            }

            if (playHeadPartilce && headParticle.isStopped)
            {
                headParticle.Play();
            }
            
            if (playGoldParticle && goldParticle.isStopped)
            {
                goldParticle.Play();
            }
            
            if (playDiamondParticle && diamondParticle.isStopped)
            {
                diamondParticle.Play();
            }
        }

        #endregion

        /// <summary>
        /// True when any entry has an id other than 1, 2 or 5.
        /// </summary>
        private bool HasBagItem()
        {
            if (infoList == null)
            {
                return false;
            }

            for (int i = 0; i < infoList.Count; i++)
            {
                if (infoList[i].id != 1 && infoList[i].id != 2 && infoList[i].id != 5)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sorts the list in place, putting ids 1, 2 and 5 first, then keeps every special entry
        /// plus at most five others. For example, 3 specials and 8 others give 3 + 5 = 8 entries,
        /// while a list of five or fewer is returned unchanged.
        /// </summary>
        private List<ItemGetAnimInfo> Filter(List<ItemGetAnimInfo> list)
        {
            list.Sort(Comparison);
            if (list.Count <= 5) return list;
            List<ItemGetAnimInfo> newList = new List<ItemGetAnimInfo>();
            for (int i = 0, j = 0; j < list.Count; j++)
            {
                // Checked before adding, so the loop stops right after the fifth non-special entry
                // is kept.
                if (i >= 5)
                {
                    break;
                }
                
                newList.Add(list[j]);
                if (!IsSpecial(list[j].id))
                {
                    i++;
                }
                
            }
            return newList;
        }

        private bool IsSpecial(uint id)
        {
            if (id == 1 || id == 2 || id == 5)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Nulls sort first, specials before non-specials; entries within the same group compare
        /// equal, so their relative order is not guaranteed.
        /// </summary>
        private int Comparison(ItemGetAnimInfo a, ItemGetAnimInfo b)
        {
            if (a == null)
            {
                if (b == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
                
            }

            if (b == null)
            {
                return 1;
            }

            if (IsSpecial(a.id))
            {
                if (IsSpecial(b.id))
                {
                    return 0;
                }
                return -1;
            }

            if (IsSpecial(b.id))
            {
                return 1;
            }
            
            return 0;
        }
    }
}

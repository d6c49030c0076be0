/*
 * Shows or hides the left and right scroll arrows and their red-dot markers on an arena selection
 * panel, rechecking every frame while the panel is enabled. OnEnable registers UpdateTick with the
 * frame tick and OnDisable removes it. UpdateTick reads the item list from the source panel's
 * private field, caches each item's RedPoint child, and compares world x positions of items and
 * red points against the arrows. Awake must run before the first tick, because it resolves the
 * four indicator objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 镜像热更类
    /// </summary>
    public class ArenaSelectPanelExtend : IGameHotFixItemInterface
    {
        /// <summary>
        /// Must be assigned before the first UpdateTick, since the item list is read from this
        /// panel by reflection.
        /// </summary>
        public ArenaSelectPanel source;
        public GameObject leftArrow;
        public GameObject rightArrow;
        public GameObject leftRedPoint;
        public GameObject rightRedPoint;
        public List<ArenaSelectItem> items;
        /// <summary>
        /// Cached RedPoint children of the items; set to null on disable so it is rebuilt from the
        /// current items on the next enabled tick.
        /// </summary>
        private List<Transform> redPoints;
        public override void Awake()
        {
            leftArrow = transform.Find("leftArrow").gameObject;
            rightArrow = transform.Find("rightArrow").gameObject;
            leftRedPoint = transform.Find("leftRed").gameObject;
            rightRedPoint = transform.Find("rightRed").gameObject;
        }

        public void UpdateTick()
        {
            if (items == null)
            {
                // Fetched once and kept; if the panel later replaces its list with a new instance,
                // this reference still points to the old one.
                items = ClassPrivateTool.GetPrivateField(source, "_itemList") as List<ArenaSelectItem>;
            }
            if (redPoints == null)
            {
                redPoints = new List<Transform>();
                // Items without a RedPoint child are skipped, so this list can be shorter than
                // items.
                foreach (var subItem in items)
                {
                    var red = subItem.transform.Find("RedPoint");
                    if (red != null)
                    {
                        redPoints.Add(red);
                    }
                }

            }
            // With no items the arrows and red dots keep whatever active state they already had.
            if (items.Count > 0)
            {
                var showLeft = false;
                var showRight = false;
                var leftRed = false;
                var rightRed = false;
                foreach (var subItem in items)
                {
                    var tmpItem = subItem as ArenaSelectItem;
                    // An item left of the left arrow means content lies off to that side; for
                    // example, an item at x = -3 with the arrow at x = -2 sets showLeft.
                    if (tmpItem.transform.position.x < leftArrow.transform.position.x)
                    {
                        showLeft = true;
                    }
                    if (tmpItem.transform.position.x > rightArrow.transform.position.x)
                    {
                        showRight = true;
                    }
                }
                foreach (var red in redPoints)
                {
                    // A red point counts only if its first child is active, its item (the parent)
                    // lies beyond the red marker, and the nested Back object is active too.
                    if (red.childCount > 0 && red.GetChild(0).gameObject.activeSelf && red.parent.position.x < leftRedPoint.transform.position.x)
                    {
                        if (red.Find("NotifyRoundTip/Container/Back").gameObject.activeSelf)
                        {
                            leftRed = true;
                        }
                    }
                    if (red.childCount > 0 && red.GetChild(0).gameObject.activeSelf && red.parent.position.x > rightRedPoint.transform.position.x)
                    {
                        if (red.Find("NotifyRoundTip/Container/Back").gameObject.activeSelf)
                        {
                            rightRed = true;
                        }
                    }
                }
                leftArrow.gameObject.SetActive(showLeft);
                rightArrow.gameObject.SetActive(showRight);
                leftRedPoint.gameObject.SetActive(leftRed);
                rightRedPoint.gameObject.SetActive(rightRed);
            }
        }

        public override void OnDestory()
        {


        }

        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveFrameInvoke(UpdateTick);
            redPoints = null;
        }

        public override void OnEnable()
        {
            Qingame.Utils.Tick.AddFrameInvoke(UpdateTick);
        }

        public override void Start()
        {

        }
    }
}

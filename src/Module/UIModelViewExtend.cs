/*
 * Adds an extra faeries model to the unit of a UIModelView, either from a fixed faeriesId or from
 * whatever faeries the view's hero has equipped. The hero is read from the view's private
 * _heroInfo field and the model container from UIUnitResView's private _modelContainer, both
 * through GetPrivateField. The model lives in a child named "Faeries" under the unit, created when
 * first needed; RefreshFaeries runs after the view finishes loading once AddEvent is called, and
 * again when FaeriesManager reports a put or wear for the same hero.
 */
using Dalnoro.App.Property;
using Dalnoro.App.Faeries;
using UnityEngine;
using Dalnoro.Defined;
using System.Reflection;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class UIModelViewExtend : IGameHotFixItemInterface
	{
        public UIModelView view;
        /// <summary>
        /// A non-zero value shows this faeries definition and disables following the hero's
        /// equipped faeries; 0 means use the hero's.
        /// </summary>
        public uint faeriesId;

        public override void Awake()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Unsubscribes from the faeries events and clears an existing faeries model without
        /// creating the child if it is missing.
        /// </summary>
        public  void ClearFaeries()
        {
            FaeriesManager.OnPut -= OnPut;
            FaeriesManager.OnWear -= OnWear;
            if (view != null && view.unit != null)
            {
                UIUnitResView faeriesRes = GetFaeriesRes(view.unit, false);
                if (faeriesRes != null)
                {
                    faeriesRes.Clear();
                }
            }
        }

        public void OnLoadComplete(GameObject obj)
        {
            RefreshFaeries();
        }

        public override void OnDisable()
        {
            FaeriesManager.OnPut -= OnPut;
            FaeriesManager.OnWear -= OnWear;
            if (view != null)
            {
                view.OnLoadComplete -= OnLoadComplete;
            }
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }

        /// <summary>
        /// 刷新精灵
        /// </summary>
        public void RefreshFaeries()
        {
            // Nothing happens while the unit is missing or inactive in the hierarchy.
            if (view != null && view.unit != null && view.unit.activeInHierarchy)
            {
                if (faeriesId != 0)
                {
                    // A fixed faeriesId does not follow the hero, so any hero event subscription
                    // is dropped.
                    FaeriesManager.OnPut -= OnPut;
                    FaeriesManager.OnWear -= OnWear;

                    UIUnitResView faeriesRes = GetFaeriesRes(view.unit, true);
                    FaeriesDefinition faeriesDef = FaeriesDefined.GetInstance().GetFaeriesDef(faeriesId);
                    if (faeriesDef != null)
                    {
                        faeriesRes.Init(faeriesDef.model, 1);
                        SetZ(faeriesRes);
                    }
                    else
                    {
                        faeriesRes.Clear();
                    }
                }
                else
                {
                    HeroInfo heroInfo = (view as UIModelView).GetPrivateField("_heroInfo") as HeroInfo;

                    if (heroInfo != null)
                    {
                        FaeriesInfo info = FaeriesManager.GetMyHeroFaeriesInfo(heroInfo);
                        // Removing before adding keeps a single subscription per handler across
                        // repeated refreshes.
                        FaeriesManager.OnPut -= OnPut;
                        FaeriesManager.OnWear -= OnWear;
                        FaeriesManager.OnPut += OnPut;
                        FaeriesManager.OnWear += OnWear;
                        if (info != null)
                        {
                            UIUnitResView faeriesRes = GetFaeriesRes(view.unit, true);
                            faeriesRes.Init(info.def.model, 1);
                            SetZ(faeriesRes);
                        }
                        else
                        {
                            UIUnitResView faeriesRes = GetFaeriesRes(view.unit, false);
                            if (faeriesRes != null)
                            {
                                faeriesRes.Clear();
                            }
                        }
                    }
                    else
                    {
                        // With no hero on the view there is nothing to follow, so the
                        // subscriptions are dropped and any shown model cleared.
                        FaeriesManager.OnPut -= OnPut;
                        FaeriesManager.OnWear -= OnWear;
                        UIUnitResView faeriesRes = GetFaeriesRes(view.unit, false);
                        if (faeriesRes != null)
                        {
                            faeriesRes.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the model container 0.1 along local z, positive when the container's world y
        /// rotation is exactly 180 degrees and negative otherwise, so the offset depends on which
        /// way the container faces.
        /// </summary>
        void SetZ(UIUnitResView res)
        {
            GameObject modelContainer = res.GetPrivateField("_modelContainer") as GameObject;
            if (modelContainer.transform.eulerAngles.y == 180)
            {
                modelContainer.transform.localPosition = new Vector3(0, 0, 0.1f);
            }
            else
            {
                modelContainer.transform.localPosition = new Vector3(0, 0, -0.1f);
            }
        }

        void OnWear(uint heroUid, uint uid)
        {
            if (view != null)
            {
                HeroInfo heroInfo = (view as UIModelView).GetPrivateField("_heroInfo") as HeroInfo;
                // Put and wear events for other heroes are ignored; only a matching uid triggers a
                // refresh.
                if (heroInfo != null && heroUid == heroInfo.uid)
                {
                    RefreshFaeries();
                }
            }
        }

        void OnPut(uint heroUid, uint uid)
        {
            if (view != null)
            {
                HeroInfo heroInfo = (view as UIModelView).GetPrivateField("_heroInfo") as HeroInfo;
                if (heroInfo != null && heroUid == heroInfo.uid)
                {
                    RefreshFaeries();
                }
            }
        }

        /// <summary>
        /// With isAdd false a missing child or component yields null instead of creating anything;
        /// callers that pass false check for null.
        /// </summary>
        private UIUnitResView GetFaeriesRes(GameObject unit, bool isAdd)
        {
            Transform find = unit.transform.Find("Faeries");
            if (find == null)
            {
                if (isAdd)
                {
                    find = new GameObject().transform;
                    // The child takes this object's layer so it renders on the same layer as the
                    // UI it belongs to.
                    find.gameObject.layer = gameObject.layer;
                    find.gameObject.name = "Faeries";
                    // SetParent with worldPositionStays false keeps the local position set below
                    // relative to the unit.
                    find.SetParent(unit.transform, false);
                    find.localPosition = new Vector3(-1.03f, 2.38f, 0);
                }
                else
                {
                    return null;
                }
            }
            UIUnitResView res = find.GetComponent<UIUnitResView>();
            if (res == null)
            {
                if (isAdd)
                {
                    res = find.AddComponent<UIUnitResView>();
                }
                else
                {
                    return null;
                }
            }
            return res;
        }

        /// <summary>
        /// Removing before adding prevents a second handler when AddEvent is called more than once.
        /// </summary>
        public void AddEvent()
        {
            if (view != null)
            {
                view.OnLoadComplete -= OnLoadComplete;
                view.OnLoadComplete += OnLoadComplete;
            }
        }
    }
}

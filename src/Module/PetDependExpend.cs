/*
 * Shows a row of quality sprites for a pet's dependents, one for each child of a "PetDependShow"
 * prefab instance, and hides any child with no matching dependent. InitPet creates that instance
 * on first use and reuses it afterwards. It sets the grid pivot, fills the sprites and repositions
 * the grid. Clear only hides the children and keeps the instance.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
	public class PetDependExpend :Dalnoro.Hotfix.IGameHotFixItemInterface
	{
		
        public UnityEngine.Transform child;

        public override void Awake()
        {}

        /// <summary>
        /// The number of slots comes from the prefab's children, not from the data. With 3 children
        /// and 5 dependents only the first 3 show; with 1 dependent, children 1 and 2 are hidden.
        /// </summary>
        public void InitPet(PetNewInfo petNewInfo, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
        {
            if (child == null)
            {
                var prefab = AssetManager.GetMixesPrefab("PetDependShow");
                child = NGUITools.AddChild(transform, (prefab as GameObject)).transform;
            }

            var grid = child.GetComponent<UIGrid>();
            grid.pivot = pivot;
            for (int i = 0; i < child.childCount; i++)
            {
                var item = child.GetChild(i);
                if (petNewInfo.dependents.Count > i)
                {
                    item.gameObject.SetActive(true);
                    var img = item.GetComponent<UISprite>();
                    if (img != null && petNewInfo.dependents[i].info != null)
                    {
                        var quality = petNewInfo.dependents[i].info.quality;
                        // Qualities below 2 are raised to 2, so quality 0 and quality 1 both pick
                        // the sprite "pet_2".
                        if (quality < 2)
                        {
                            quality = 2;
                        }
                        img.spriteName = string.Format("pet_{0}", quality);
                    }
                    else
                    {
                        // A child is hidden when it has no UISprite or its dependent has no info,
                        // even though a dependent exists at that index.
                        item.gameObject.SetActive(false);
                    }
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            grid.Reposition();
        }

        public override void OnDestory()
        {}

        public override void OnDisable()
        {}

        public override void OnEnable()
        {}

        public override void Start()
        {}

        public void Clear()
        {
            if (child == null)
            {
                return;
            }
            for (int i = 0; i < child.childCount; i++)
            {
                child.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}

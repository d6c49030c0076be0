/*
 * Wraps a cost button's transform and resolves its cost label, an ItemIconLoad added to CostIcon,
 * and its label groups once in the constructor.
 */
namespace Dalnoro.Module
{
    using UnityEngine;

    public class ActivityGachaButtonItemButton
    {
        public Transform transform;
        public GameObject clickArea;
        public Dalnoro.UI.ItemIconLoad icon;
        public UILabel costCount;
        public Transform nomal;
        public Transform freeGroup;

        public ActivityGachaButtonItemButton(Transform transform)
        {
            this.transform = transform;

            this.costCount = transform.Find("CostLabel").GetComponent<UILabel>();
            this.icon = transform.Find("CostIcon").AddComponent<Dalnoro.UI.ItemIconLoad>();
            // The button root itself is the click target.
            this.clickArea = transform.gameObject;

            this.nomal = transform.Find("Label (1)");
            this.freeGroup = transform.Find("Label (1)");
        }
    }
}

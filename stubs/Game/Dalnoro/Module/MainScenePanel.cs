// Stand-in for the client's MainScenePanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: OnEnable, OnDisable (the client's own listeners of its view; src's patch adds its own and reads nothing they set).
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class MainScenePanel : BasePanel
    {
        private List<MainSceneFuncItem> _itemList;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        // One function tile per entry of the trial panel table, each showing its entry.
        public override void Init(object obj = null, bool isResume = false)
        {
            foreach (TrialPanelDefinition def in TrialPanelDefined.GetInstance().list)
            {
                MainSceneFuncItem item = _itemList.Find(p => p.id == def.id);
                if (item == null)
                {
                    GameObject go = transform.Find("FuncItem" + def.id).gameObject;
                    item = go.GetComponent<MainSceneFuncItem>() ?? go.AddComponent<MainSceneFuncItem>();
                    item.id = def.id;
                    _itemList.Add(item);
                }
                item.Init(def);
            }
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public static float forwardWidth = 2048f;
        public static float[] _dragScale = new float[] { 1f, 1f, 1f };
    }
}

/*
 * Fills a looping list cell with one monster drop: its item icon and, when enabled, its chance as
 * a share of the total weight. Init stores the cell data and RefreshUI draws it, so Init must run
 * before RefreshUI.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Utils;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Loader;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityMonsterAwardItem : IGameHotFixLoopItemInterface
    {
        private ActivityMonsterAwardItemInfo Info;

        private UILabel probabilityLabel;

        private CommonIcon icon;

        /// <summary>
        /// Guards AddIcon so a reused cell gets exactly one CommonIcon.
        /// </summary>
        private bool hasInit;

        public override void Awake()
        {
            probabilityLabel = gameObject.transform.Find("Label").GetComponent<UILabel>();
        }

        public override void Init(object obj)
        {
            AddIcon();
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;

            // Cell data is read from the extended dictionary under the Info key; a missing key
            // makes the indexer throw.
            this.Info = ((Dictionary<string, object>)info.hotfixExtendedDict)["Info"] as ActivityMonsterAwardItemInfo;
        }

        private void AddIcon()
        {
            if (hasInit)
            {
                return;
            }
            hasInit = true;

            icon = AssetManager.AddUIComponent<CommonIcon>(gameObject.transform.Find("Icon"));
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

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            // Item id, type, count and weight all come from the drop definition.
            DropDataDefinition def = Info.def.GetDropDefinitionSpecificData();

            UIUtil.UpdateIcon(icon, def.itemId, def.type, def.number, false, true, 0, this.gameObject);

            // The label text is filled even when the label is hidden.
            probabilityLabel.gameObject.SetActive(Info.showProbability);
            // Chance is weight over totalWeight, shown as a percentage with up to three decimals:
            // 25 of 400 gives 0.0625, shown as 6.25%, and 1 of 3 shows 33.333%.
            probabilityLabel.text = string.Format("{0:0.###%}", (float)def.weight / (float)Info.totalWeight);
        }

        public override void Start()
        {
        }
    }
}

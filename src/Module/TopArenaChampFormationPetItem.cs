/*
 * Displays one pet in a formation row: a rarity sprite, its level, an icon with quality, and one
 * pip per advance level. Awake caches the child widgets and the pip objects. Init fills them from
 * a PetNewInfo or, given null, hides the item and clears its fields.
 */
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
using System.Collections.Generic;
using Dalnoro.App;

namespace Dalnoro.Module
{
    public class TopArenaChampFormationPetItem : IGameHotFixItemInterface
    {
        private UIGrid advanceGrid;
        List<GameObject> advanceList = new List<GameObject>();
        private UISprite rarity;
        private CommonIcon icon;
        private UILabel levelLabel;
        public override void Awake()
        {
            icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("ItemIcon"));
            levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            rarity = transform.Find("Rarity")?.GetComponent<UISprite>();
            advanceGrid = transform.Find("Grid").GetComponent<UIGrid>();

            // Every child of the grid is treated as an advance pip, in child order.
            for (int i = 0; i < advanceGrid.transform.childCount; i++)
            {
                advanceList.Add(advanceGrid.GetChild(i).gameObject);
            }
        }

        public void Init(PetNewInfo info)
        {
            // A null info hides the whole item, and the fields below are still cleared so a later
            // display starts blank.
            gameObject.SetActive(info != null);
            if (info != null)
            {
                HotNewPetQualityEnum.SetQualitySprite(rarity, info.definition.quality);
                levelLabel.text = info.level.ToString();
                HotCommonIcon.Init(icon, info, false);
                icon.SetQuality((byte)info.quality);
                uint advance = info.advance;
                // Only the first advance pips are shown: with advance 2 and five pips, children 0
                // and 1 stay active. Reposition then lays out the grid again.
                for (int j = 0; j < advanceList.Count; j++)
                {
                    advanceList[j].SetActive((j < advance));
                }
                advanceGrid.Reposition();
            }
            else
            {
                levelLabel.text = "";
                HotNewPetQualityEnum.SetQualitySprite(rarity, 0);
                for (int j = 0; j < advanceList.Count; j++)
                {
                    advanceList[j].SetActive(false);
                }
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
}

/*
 * Drives one talent seat. Init finds the add marker, the select marker, the label and the icon
 * under the given transform, and Show switches between an empty seat and a talent icon.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class TaixuMirageResarchSeat
    {
        public Transform transform;
        public GameObject addSprite;
        public GameObject selectSprite;
        public UILabel _testLabel;
        public IconLoad icon;

        /// <summary>
        /// 当前显示的天赋ID
        /// </summary>
        public uint _talentId;

        public void Init(Transform tr)
        {
            transform = tr;
            addSprite = transform.Find("EquipFlag/Add").gameObject;
            selectSprite = transform.Find("EquipFlag/selectSprte").gameObject;
            _testLabel = transform.Find("EquipFlag/TestLabel").GetComponent<UILabel>();
            icon = transform.Find("EquipFlag/Icon").AddComponent<IconLoad>();
        }

        public void Show(uint talentId)
        {
            _talentId = talentId;
            // A talent id of 0 means an empty seat: the icon is cleared and the add marker is
            // shown.
            if (talentId == 0)
            {
                icon.Clear();
                addSprite.SetActive(true);
            }
            else
            {
                var talentDef = TaixuMirageTalentDefined.GetInstance().GetDef(talentId);
                icon.Init(HotfixAssetChildPath.CampTalent, talentDef.icon);
                addSprite.SetActive(false);
            }
            // The label shows the raw id in both cases, including 0.
            _testLabel.text = talentId.ToString();
        }

        /// <summary>
        /// This only toggles the select marker; _talentId is left unchanged.
        /// </summary>
        public void SetSelect(bool isSeleted)
        {
            selectSprite.SetActive(isSeleted);
        }
    }
}

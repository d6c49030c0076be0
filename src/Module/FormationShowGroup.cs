/*
 * Shows one formation's heroes and optional pet as icons. On the first Init, hero icons are made
 * from the children named "Hero0", "Hero1" and so on under "Heros", and they are kept for later
 * calls. Each later call turns every UI slot index into a formation cell index and shows the hero
 * whose cellIndex matches. Awake must run before Init, because it attaches the pet icon. OnDisable
 * passes through to the hero icon cache.
 */
using System.Collections.Generic;
using UnityEngine;
using Qingame.Sproto;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Fight;
using Dalnoro.App.Arena;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    /// <summary>
    /// actor + pet
    /// </summary>
    public class FormationShowGroup : IGameHotFixItemInterface
    {
        IconLoad pet;
        ListCache<CommonIcon> heros;
        public override void Awake()
        {
            pet = transform.Find("PetIcon/Icon").AddComponent<IconLoad>();
        }
        public void Init(List<HeroInfo> heroInfos, PetNewInfo petInfo)
        {
            // Slot icons are built only once, and only for the "Hero" children that exist, so
            // later calls reuse the same icons.
            if (heros == null)
            {
                heros = new ListCache<CommonIcon>(null);
                Transform heroCon = transform.Find("Heros");
                for (int i = 0; i < heroCon.childCount; i++)
                {
                    Transform con = heroCon.Find("Hero" + i);
                    if (con != null)
                    {
                        CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(con.gameObject);
                        heros.Add(icon);
                    }
                }
            }
            if (heroInfos != null && heroInfos.Count > 0)
            {
                Transform heroCon = transform.Find("Heros");
                for (int i = 0; i < heros.Count; i++)
                {
                    // UI slot order and formation cell order are different, so each slot looks up
                    // its hero by the cell index that UnitFightPlace gives for that slot.
                    int index = UnitFightPlace.GetCellIndexByUIIndex(i);
                    HeroInfo heroInfo = heroInfos.Find(p => p.cellIndex == index);
                    if (heroInfo != null)
                    {
                        Transform heroConItem = heroCon.Find("Hero" + i);
                        // Puts the icon back under its slot and resets its position and scale
                        // before filling it and setting it to a fixed 80x80 size.
                        heros[i].transform.parent = heroConItem;
                        heros[i].transform.localPosition = Vector3.zero;
                        heros[i].transform.localScale = Vector3.one;
                        heros[i].Init(heroInfo);
                        heros[i].SetSize(80, 80);
                    }
                    else
                    {
                        // A slot with no matching hero is cleared, so an icon from an earlier Init
                        // does not stay on screen.
                        heros[i].Clear();
                    }
                }
            }
            else
            {
                // When the hero list is null or empty, every slot icon is reset at once through
                // the cache.
                heros.OnDisable();
            }

            if (petInfo != null)
            {
                // The pet icon loads from the "Icon/Unit" path, using the pet's head icon id.
                pet.Init("Icon/Unit", petInfo.headIconId);
            }
            else
            {
                pet.Clear();
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (heros != null)
            {
                heros.OnDisable();
            }
        }

        public override void OnEnable()
        {
        }
        public override void Start()
        {
        }
    }
}

/*
 * Replaces the behaviour of ArenaChampionFormationItem, one of the champion-arena formation cells,
 * by reading and writing its private fields by name. Init fills a cell from a FightSettingInfo. It
 * finds or adds the pet icon, IconLoad and aura components, takes the setting's first pet, shows
 * the summed hero fight power and loads the pet's head icon. HotfixRefresh recomputes a cell's
 * power from the shared ArenaManager.championHandler temp lists, at six heroes per cell. OnEnable
 * and OnDisable attach and detach drag handlers on the pet icon. These handlers share two static
 * fields that track the dragged and hovered pet item, and a drop between two pet icons raises
 * OnDragPetReplacing so listeners can swap the pets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Arena;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;
using Dalnoro.App.Guild;
using Dalnoro.App.Chat;
using Dalnoro.App.Cache;

using System.Collections.Generic;
using Dalnoro.App.Pet;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.Module;
using Dalnoro.App.Arena;
using Dalnoro.App.Util;
namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Holds only static members. Each [ReplaceFunction] method takes the
    /// ArenaChampionFormationItem as its first parameter and reaches private state through
    /// GetPrivateField, SetPrivateField and CallPrivateMethod by name, so renaming those members
    /// breaks the lookups at run time.
    /// </summary>
    [AutoInitAndRelease, ReplaceType(typeof(ArenaChampionFormationItem))]
    class HotArenaChampionFormationItem
    {
        static wxb.Hotfix __Hotfix_Init;
        [ReplaceFunction]
        public static void Init(ArenaChampionFormationItem source, FightSettingInfo info, int index)
        {
            source.SetPrivateField("_info", info);
            UILabel _fightLabel = (UILabel)source.GetPrivateField("_fightLabel");
            PetInfo petinfo = (PetInfo)source.GetPrivateField("_petInfo");
            CommonIcon _icon = (CommonIcon)source.GetPrivateField("_petIcon");
            // If _petIcon is still null, a CommonIcon is taken from the shared icon cache on the
            // PetIcon child, and it is stored back in _petIcon after the index is set.
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(source.transform.Find("PetIcon").gameObject, _icon);
            }
            // The CommonIcon stays hidden, because the pet head is drawn by the IconLoad on
            // PetIcon/Icon.
            _icon.gameObject.SetActive(false);
            IconLoad _petLoad = AddPetLoad(source);
            ArenaFormationAuraItem _aura = AddAura(source);
            // The ArenaPetIconItem is hosted in a HotfixItem on PetIcon, the parent of the
            // IconLoad. It is created on the first Init only and reused afterwards.
            HotfixItem _iconHotfix = _petLoad.gameObject.transform.parent.GetComponent<HotfixItem>();
            if (_iconHotfix == null)
            {
                _iconHotfix = _petLoad.gameObject.transform.parent.AddComponent<HotfixItem>();
                _iconHotfix.InitWithHotfixName(typeof(ArenaPetIconItem).Name);
            }
            ArenaPetIconItem _iconItem = _iconHotfix.panel as ArenaPetIconItem;
            source.index = index;
            source.SetPrivateField("_petIcon", _icon);
            if (info != null)
            {
                source.CallPrivateMethod("RefreshHeroList");
                // Only the first pet of the setting is shown, and an empty petList clears _petInfo
                // to null.
                if (info.petList.Count > 0)
                {
                    petinfo = HotChampionHandler.GetPetInfoByPetNewInfo(PetNewManager.GetPetInfoByUid(info.petList[0].uid));
                    source.SetPrivateField("_petInfo", petinfo);
                }
                else
                {
                    petinfo = null;
                    source.SetPrivateField("_petInfo", petinfo);
                }

                // CalcFightPower also re-initialises the aura with the heroes it found, while the
                // null branch below passes null to the aura.
                _fightLabel.text = CalcFightPower(source, info).ToString();

            }
            else
            {
                source.CallPrivateMethod("ClearHeroList");
                _fightLabel.text = "";
                _aura.Init(null);
                petinfo = null;
                source.SetPrivateField("_petInfo", petinfo);
            }

            // Icon must point at the IconLoad, because the drag handlers move Icon.transform and
            // ClearDrag snaps it back.
            _iconItem.Icon = _petLoad;
            Transform dependShow = _iconItem.transform.Find("PetDependShow");
            if (dependShow != null)
            {
                HotfixUIUtil.AddPetDependExpendOld(dependShow, petinfo, UIWidget.Pivot.Center);
            }

            if (petinfo != null)
            {
                _iconItem.SetUid(petinfo.uid);
                var compactInfo = PetNewManager.GetPetInfoByUid(petinfo.uid);
                // The head icon comes from the PetNewManager record when one exists, otherwise
                // from the definition's iconId. If neither is found, the IconLoad is left
                // untouched.
                if (compactInfo != null)
                {
                    _petLoad.Init("Icon/Unit", compactInfo.headIconId);
                }
                else
                {
                    NewPetDefinition petDefinition = PetUpgradeDefined.GetInstance().GetPetDefinitionById(petinfo.petId);
                    if (petDefinition != null)
                        _petLoad.Init("Icon/Unit", petDefinition.iconId);
                }

            }
            else
            {
                _petLoad.Clear();
                _iconItem.Clear();
            }
            // Cells count from 1 but pet icon items count from 0. RefreshFormation passes 1 to 3,
            // which gives pet slots 0 to 2, and the drag handler uses these slots to index
            // tempPetInfo and the panel's _items.
            _iconItem.SetIndex(index - 1);
        }

        /// <summary>
        /// Finds or adds the IconLoad on PetIcon/Icon. If that child is missing, Find returns null
        /// and GetComponent throws a NullReferenceException.
        /// </summary>
        static IconLoad AddPetLoad(ArenaChampionFormationItem source)
        {
            Transform _unit = source.transform.Find("PetIcon/Icon");
            IconLoad _petLoad = _unit.GetComponent<IconLoad>();
            if (_petLoad == null)
            {
                _petLoad = _unit.AddComponent<IconLoad>();
            }

            return _petLoad;
        }

        /// <summary>
        /// Finds or adds the HotfixItem on AuraButton that hosts an ArenaFormationAuraItem, and
        /// both CalcFightPower overloads reuse it on every call. Returns null when the panel is of
        /// another type.
        /// </summary>
        static ArenaFormationAuraItem AddAura(ArenaChampionFormationItem source)
        {
            Transform _aura = source.transform.Find("AuraButton");
            HotfixItem _auraHotfix = _aura.GetComponent<HotfixItem>();
            if (_auraHotfix == null)
            {
                _auraHotfix = _aura.AddComponent<HotfixItem>();
                _auraHotfix.InitWithHotfixName(typeof(ArenaFormationAuraItem).Name);
            }

            return _auraHotfix.panel as ArenaFormationAuraItem;
        }

        /// <summary>
        /// Runs the behaviour held in __Hotfix_set_index, then passes the 1-based value minus one
        /// to the pet icon item.
        /// </summary>
        [ReplaceFunction]
        public static void set_index(ArenaChampionFormationItem source, int value)
        {
            __Hotfix_set_index.Invoke(source, value);
            SetPetIconIndex(source, value - 1);
        }

        static wxb.Hotfix __Hotfix_set_index;

        static wxb.Hotfix __Hotfix_OnItemDrop;
        /// <summary>
        /// A drop object without an ArenaChampionFormationHeroIcon, or one that has no unit, only
        /// resets the pet drag state. Every other drop goes on to __Hotfix_OnItemDrop.
        /// </summary>
        [ReplaceFunction]
        static void OnItemDrop(ArenaChampionFormationItem item, GameObject go, GameObject obj)
        {
            ArenaChampionFormationHeroIcon _heroIcon = obj.GetComponent<ArenaChampionFormationHeroIcon>();
            if (_heroIcon == null || !_heroIcon.HasUnit())
            {
                ClearDrag();
                return;
            }
            __Hotfix_OnItemDrop.Invoke(item, go, obj);
        }
        public static void SetPetIconIndex(ArenaChampionFormationItem source, int index)
        {
            CommonIcon _icon = source.GetPrivateField("_petIcon") as CommonIcon;
            if (_icon != null)
            {
                GetHotfixComponent<ArenaPetIconItem>(_icon.transform.parent.gameObject).index = index;
            }
        }

        /// <summary>
        /// Sums fightPower over each hero in info.list that HeroManager finds by uid and skips
        /// unknown uids. For example, heroes of 1200 and 800 plus one unknown uid give 2000.
        /// </summary>
        private static int CalcFightPower(ArenaChampionFormationItem source, FightSettingInfo info)
        {
            var _fightpower = 0;

            // Every fightPower read happens between CalPetPower and ResetPower for the same
            // fightWayType, so keep the loop inside this pair.
            NewPetCalculateUtil.CalPetPower(info.fightWayType);

            var positions = info.list;
            List<HeroInfo> heros = new List<HeroInfo>();
            for (int i = 0; i < positions.Count; i++)
            {
                HeroInfo hero = HeroManager.GetInfoByUid(positions[i].uid);
                if (hero != null)
                {
                    heros.Add(hero);
                    _fightpower += hero.fightPower;

                }
            }

            NewPetCalculateUtil.ResetPower(info.fightWayType);

            AddAura(source).Init(heros);
            return _fightpower;
        }

        /// <summary>
        /// Recomputes a cell's power from championHandler's temp lists rather than a saved setting.
        /// index is 0-based, and a negative index returns with no changes.
        /// </summary>
        public static void HotfixRefresh(ArenaChampionFormationItem source, int index)
        {
            if (index < 0) return;

            List<HeroInfo> heroList = new List<HeroInfo>();
            UILabel _fightLabel = (UILabel)source.GetPrivateField("_fightLabel");
            var cellIndex = index + 1;
            // Cell n covers tempHeroList slots 6n to 6n+5, clamped to the end of the list. For
            // example, index 1 with 9 heroes gives slots 6 to 8, and a start past the end leaves
            // the list empty so the label shows 0.
            var startIndex = 6 * (cellIndex - 1);
            var endIndex = 6 * (cellIndex) - 1;
            if(endIndex >= ArenaManager.championHandler.tempHeroList.Count)
            {
                endIndex = ArenaManager.championHandler.tempHeroList.Count - 1;
            }
            for (int i = startIndex; i <= endIndex; i++)
            {
                heroList.Add(ArenaManager.championHandler.tempHeroList[i]);
            }

            uint petUid = 0u;
            // The pet comes from tempPetInfo at the same index. An index out of range or a null
            // entry leaves petUid at 0, which means no pet.
            if (index < ArenaManager.championHandler.tempPetInfo.Count)
            {
                var petInfo = ArenaManager.championHandler.tempPetInfo[index];
                if (petInfo != null)
                {
                    petUid = petInfo.uid;
                }
            }

            _fightLabel.text = CalcFightPower(source, heroList, petUid).ToString();

        }

        /// <summary>
        /// Sums fightPower over the non-null heroes, then hands the whole list, nulls included, to
        /// the aura.
        /// </summary>
        private static int CalcFightPower(ArenaChampionFormationItem source, List<HeroInfo> heroList, uint petUid)
        {
            var _fightpower = 0;
            var uidStr = string.Empty;
            if(petUid != 0)
            {
                uidStr = petUid.ToString();
            }
            for (int i = 0; i < heroList.Count; i++)
            {
                HeroInfo hero = heroList[i];
                if (hero != null)
                {
                    // The pet uid sits in passHotData only while fightPower is read. Remove runs
                    // even when no uid was set, so any earlier "Pet" entry is dropped too.
                    if (!string.IsNullOrEmpty(uidStr))
                    {
                        hero.passHotData["Pet"] = uidStr;
                    }
                    _fightpower += hero.fightPower;
                    hero.passHotData.Remove("Pet");

                }
            }
            
            AddAura(source).Init(heroList);
            return _fightpower;
        }


        /// <summary>
        /// Makes sure _petIcon exists and is sized 80 by 80 before the behaviour held in
        /// __Hotfix_OnEnable runs, then hooks the six drag handlers onto the icon's parent.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnEnable;
        [ReplaceFunction]
        public static void OnEnable(ArenaChampionFormationItem source)
        {
            CommonIcon _icon = (CommonIcon)source.GetPrivateField("_petIcon");
            if (_icon == null)
            {
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(source.transform.Find("PetIcon").gameObject, _icon);
            }
            _icon.SetSize(80, 80);
            source.SetPrivateField("_petIcon", _icon);


            __Hotfix_OnEnable.Invoke(source);
            
            Transform icon = _icon.transform.parent;
            UIEventListener.Get(icon).onDrag += OnPetIconDrag;
            UIEventListener.Get(icon).onDrop += OnPetIconDrop;
            UIEventListener.Get(icon).onDragStart += OnPetIconDragStart;
            UIEventListener.Get(icon).onDragEnd += OnPetIconDragEnd;
            UIEventListener.Get(icon).onDragOut += OnPetIconDragOut;
            UIEventListener.Get(icon).onDragOver += OnPetIconDragOver;
        }

        /// <summary>
        /// Unhooks the same six handlers, so a later enable does not add them twice. It reads
        /// _petIcon without a null check and relies on OnEnable having stored it.
        /// </summary>
        static wxb.Hotfix __Hotfix_OnDisable;
        [ReplaceFunction]
        public static void OnDisable(ArenaChampionFormationItem source)
        {
            CommonIcon _icon = (CommonIcon)source.GetPrivateField("_petIcon");
            Transform icon = _icon.transform.parent;
            UIEventListener.Get(icon).onDrag -= OnPetIconDrag;
            UIEventListener.Get(icon).onDrop -= OnPetIconDrop;
            UIEventListener.Get(icon).onDragStart -= OnPetIconDragStart;
            UIEventListener.Get(icon).onDragEnd -= OnPetIconDragEnd;
            UIEventListener.Get(icon).onDragOut -= OnPetIconDragOut;
            UIEventListener.Get(icon).onDragOver -= OnPetIconDragOver;

            __Hotfix_OnDisable.Invoke(source);
        }


        /// <summary>
        /// These fields are static and shared by every cell, so only one pet drag is tracked at a
        /// time.
        /// </summary>
        private static ArenaPetIconItem _currentDragPetItem = null;
        private static ArenaPetIconItem _currentOverPetItem = null;

        private static void OnPetIconDragOver(GameObject go)
        {
            if (_currentOverPetItem != null && _currentOverPetItem.gameObject != go)
            {
                _currentOverPetItem = GetHotfixComponent<ArenaPetIconItem>(go);
            }
        }

        private static void OnPetIconDragOut(GameObject go)
        {
        }

        private static void OnPetIconDragEnd(GameObject go)
        {
            ClearDrag();
        }

        /// <summary>
        /// Snaps the dragged and hovered icons back to their local origin and forgets both. Runs on
        /// drag end, on every pet drop and on rejected hero drops.
        /// </summary>
        private static void ClearDrag()
        {
            if (_currentDragPetItem != null)
            {
                _currentDragPetItem.Icon.transform.localPosition = Vector3.zero;
                _currentDragPetItem = null;
            }

            if (_currentOverPetItem != null)
            {
                _currentOverPetItem.Icon.transform.localPosition = Vector3.zero;
                _currentOverPetItem = null;
            }
        }

        /// <summary>
        /// An empty slot (uid 0) is not recorded, so OnPetIconDrag ignores it.
        /// </summary>
        private static void OnPetIconDragStart(GameObject go)
        {
            var _iconItem = GetHotfixComponent<ArenaPetIconItem>(go);
            _currentDragPetItem = _iconItem;
            if (_iconItem.uid == 0)
            {
                _currentDragPetItem = null;
                return;
            }
        }

        /// <summary>
        /// targetGo receives the drop and sourceGo is the dragged icon. Both must host an
        /// ArenaPetIconItem before listeners are called, and ClearDrag runs in every case.
        /// </summary>
        private static void OnPetIconDrop(GameObject targetGo, GameObject sourceGo)
        {
            var _targetIconItem = GetHotfixComponent<ArenaPetIconItem>(targetGo);
            var _sourceIconItem = GetHotfixComponent<ArenaPetIconItem>(sourceGo);
            if (_targetIconItem != null && _sourceIconItem != null)
            {
                DispatchDragPetReplacing(_sourceIconItem, _targetIconItem);
                _targetIconItem.Icon.transform.localPosition = Vector3.zero;
                _sourceIconItem.Icon.transform.localPosition = Vector3.zero;
            }
            ClearDrag();
        }

        /// <summary>
        /// Raised with (dragged, target). HotChampionArenaFormationPanel subscribes to it while
        /// enabled and performs the swap.
        /// </summary>
        public static Action<ArenaPetIconItem, ArenaPetIconItem> OnDragPetReplacing;
        private static void DispatchDragPetReplacing(ArenaPetIconItem source, ArenaPetIconItem target)
        {
            OnDragPetReplacing?.Invoke(source, target);
        }


        /// <summary>
        /// Returns the HotfixItem's panel as T, or default when the GameObject has no HotfixItem or
        /// the panel is another type.
        /// </summary>
        public static T GetHotfixComponent<T>(GameObject go) where T : IGameHotFixItemInterface
        {
            HotfixItem item = go.GetComponent<HotfixItem>();
            if (item == null) return default(T);
            return item.panel as T;
        }

        /// <summary>
        /// Moves the IconLoad by the drag delta, but only for the item recorded at drag start and
        /// only for events from that same GameObject.
        /// </summary>
        private static void OnPetIconDrag(GameObject go, Vector2 delta)
        {
            if (_currentDragPetItem != null && _currentDragPetItem.uid != 0 && go == _currentDragPetItem.gameObject)
            {
                _currentDragPetItem.Icon.transform.localPosition += new Vector3(delta.x, delta.y);
            }
        }

    }
}

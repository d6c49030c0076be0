/*
 * Shows the seven furniture slots of a homeworld room and the suit bonuses they activate. The
 * source is either a real room or a hero preview built from fair-arena data. Init picks the source
 * from obj and fills slot i with the furniture of type i+1, or clears it, while collecting suit
 * counts. It then writes the active suit effects into three labels, grouped suits first and
 * ungrouped ones after, and blanks the rest. HomeworldRoomItemInfoItem renders one slot: name,
 * attribute lines, and an icon taken from a pool in OnEnable and returned in OnDisable.
 */
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    internal class HomeworldRoomItemInfosPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
        /// <summary>
        /// Index i holds the slot for furniture type i+1. Awake fills it with seven entries.
        /// </summary>
        public List<HomeworldRoomItemInfoItem> Items = new List<HomeworldRoomItemInfoItem>();
        private Dalnoro.Hotfix.HomeworldRoomInfo _roomInfo;
        private Dalnoro.Mount.PrefabMount _perfabMount;
        private GameObject _homeworldRoomItem;
        private global::UILabel _attrButeLabel1;
        private global::UILabel _attrButeLabel2;
        private global::UILabel _attrButeLabel3;

        /// <summary>
        /// 是否阵容预览
        /// </summary>
        private bool isFairShow = false;
        /// <summary>
        /// This and isFairShow persist across Init calls. An obj that is neither uint nor
        /// HomeworldRoomInfo reuses the previous mode and data.
        /// </summary>
        private uint heroUnit = 0;

        private void GenAwake()
        {
            _perfabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
            this._homeworldRoomItem = this._perfabMount.GetGameObject("HomeworldRoomItem");
            this._attrButeLabel1 = this.transform.Find("Grid/suitGroup/_attrButeLabel1").GetComponent<global::UILabel>();
            this._attrButeLabel2 = this.transform.Find("Grid/suitGroup/_attrButeLabel2").GetComponent<global::UILabel>();
            this._attrButeLabel3 = this.transform.Find("Grid/suitGroup/_attrButeLabel3").GetComponent<global::UILabel>();
        }

        public override void Awake()
        {
            maskClickClose = false;
            GenAwake();

            // Expects children Grid/HomeworldRoomItem0 through Grid/HomeworldRoomItem6. Each child
            // gets a HotfixItem initialised with the item class name, and its panel is stored in
            // slot order.
            for (int i = 0; i < 7; i++)
            {
                var go = global::TransformExtend.AddComponent<HotfixItem>(transform.Find("Grid/HomeworldRoomItem" + i));
                go.InitWithHotfixName(typeof(HomeworldRoomItemInfoItem).Name);
                Items.Add(go.panel as HomeworldRoomItemInfoItem);
            }

            // The array order sets the order in which suit effect lines fill the labels.
            _suitAttrLabels[0] = _attrButeLabel1;
            _suitAttrLabels[1] = _attrButeLabel2;
            _suitAttrLabels[2] = _attrButeLabel3;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is uint)
            {
                isFairShow = true;
                heroUnit = (uint)obj;
            }
            else if(obj is HomeworldRoomInfo)
            {
                isFairShow = false;
                _roomInfo = obj as Dalnoro.Hotfix.HomeworldRoomInfo;
            }

            //伪造一个房间信息
            List<HomeworldFurnitureInfo> furnitureInfos;
            if (isFairShow)
            {
                // In preview mode, the hero's furniture list is read from emptyHotObject under the
                // FairArenaManager.Furniture key. Each entry becomes a temporary
                // HomeworldFurnitureInfo with the same id and its definition's maxLevel, so the
                // preview shows fully upgraded furniture.
                var groups = Dalnoro.App.FairArena.FairArenaManager.GetHeroInfoByUnitId(heroUnit).emptyHotObject[Dalnoro.App.FairArena.FairArenaManager.Furniture] as List<Dalnoro.App.FairArena.FairFurnitureInfo>;
                furnitureInfos = new List<HomeworldFurnitureInfo>();
                for (int j = 0; j < groups.Count; j++)
                {
                    var tempInfo = new Hotfix.HomeworldFurnitureInfo();
                    tempInfo.id = groups[j].id;
                    tempInfo.level = (uint)groups[j].Def.maxLevel;
                    furnitureInfos.Add(tempInfo);
                }
            }
            else
            {
                furnitureInfos = _roomInfo.Furniture;
            }
            // Cleared on each Init so suit counts from a previous room do not carry over.
            this.suitTempDic.Clear();
            List<uint> useSuitGroups = new List<uint>();
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].SetType(i + 1);
                // Find returns the first furniture whose definition type matches the slot. Any
                // other furniture of the same type is not shown and is not counted in suitTempDic.
                var furnitureInfo = furnitureInfos.Find((HomeworldFurnitureInfo o) => { return o.Def.type == i + 1; });
              
                if (furnitureInfo != null)
                {
                    Items[i].Init(furnitureInfo);
                    if (furnitureInfo.Def.suit != 0)
                    {
                        var suit = Dalnoro.Defined.HomeworldDefined.GetInstance().GetSuitDef(furnitureInfo.Def.suit);
                        // Each suit group is recorded once. A suit with group 0 or no definition
                        // is handled only through suitTempDic.
                        if (suit != null && suit.suitGroup != 0 && !useSuitGroups.Contains(suit.suitGroup))
                        {
                            useSuitGroups.Add(suit.suitGroup);
                        }   
                        // Counts slot furniture per suit id; two pieces of suit 5 give
                        // suitTempDic[5] = 2.
                        if (this.suitTempDic.ContainsKey(furnitureInfo.Def.suit))
                        {
                            this.suitTempDic[furnitureInfo.Def.suit] += 1;
                        }
                        else
                        {
                            this.suitTempDic[furnitureInfo.Def.suit] = 1;
                        }
                    }
                }
                else
                {
                    Items[i].Clear();
                }
            }
            // Counts the effect lines produced and doubles as the next label index. It keeps
            // growing past three.
            int Number = 0;
            foreach (var item in useSuitGroups)
            {
                int total = 0;
                List<uint> suitEffects = new List<uint>();
                var suitGroup = Dalnoro.Defined.HomeworldDefined.GetInstance().GetSuitGroupDef(item);
                if (suitGroup != null)
                {
                    // Walks the group's suits from last to first. The total is not reset between
                    // suits, so pieces of a suit visited earlier also count toward later suits'
                    // thresholds. Because suitEffects blocks repeated suitNum values, each
                    // threshold appears once per group. For example, with suits A then B, one A
                    // piece and two B pieces: B is visited first with a total of 2, then A with a
                    // total of 3.
                    for (int k = suitGroup.defs.Count - 1; k >= 0; k--)
                    {
                        var suit = suitGroup.defs[k];

                        foreach (var def in furnitureInfos)
                        {
                            // This counts over the whole furniture list, not only the slot
                            // matches. Entries with id 0 are skipped.
                            if (def.id != 0 && def.Def.suit == suit.id)
                            {
                                total++;

                            }
                        }
                        foreach (var effect in suit.effects)
                        {
                            if (effect.suitNum <= total && !suitEffects.Contains(effect.suitNum))
                            {
                                suitEffects.Add(effect.suitNum);
                                if (Number < _suitAttrLabels.Length)
                                {
                                    _suitAttrLabels[Number].text = string.Format("{0}({1}) {2}", suit.name, effect.suitNum,
                                    Dalnoro.Defined.HomeworldDefined.GetInstance().GetSuitAttrShow(effect));
                                }
                                Number++;
                            }
                        }
                    }

                }
            }

            // Suits whose group is not among the used groups are shown here from their per-slot
            // counts. For example, a count of 2 with effects at 2 and 4 gives one line.
            foreach (var item in this.suitTempDic)
            {
                var suit = Dalnoro.Defined.HomeworldDefined.GetInstance().GetSuitDef(item.Key);
                if (!useSuitGroups.Contains(suit.suitGroup))
                {
                    foreach (var effect in suit.effects)
                    {
                        if (item.Value >= effect.suitNum)
                        {
                            if (Number < _suitAttrLabels.Length)
                            {
                                _suitAttrLabels[Number].text = string.Format("{0}({1}) {2}", suit.name, effect.suitNum,
                                Dalnoro.Defined.HomeworldDefined.GetInstance().GetSuitAttrShow(effect));
                            }
                            else
                            {
                                // A line beyond the three labels is only logged here.
                                Debug.LogError("HomeworldRoomItemInfosPanel-> 这里需要处理");
                            }

                            Number++;
                        }
                    }
                }

            }
            // Blanks the labels left unused; nothing happens when three or more lines were
            // produced.
            for (int j = Number; j < _suitAttrLabels.Length; j++)
            {
                _suitAttrLabels[j].text = "";
            }
        }

        private global::UILabel[] _suitAttrLabels = new global::UILabel[3];

        /// <summary>
        /// Maps a suit id to the number of slot furniture pieces in that suit; Init rebuilds it on
        /// each call.
        /// </summary>
        public Dictionary<uint, int> suitTempDic = new Dictionary<uint, int>();


        public override void OnClose(GameObject button = null) {}

        public override void Start() {}

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
        }
        public override void OnEnable()
        {
        }
    }

    public class HomeworldRoomItemInfoItem : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        private Dalnoro.App.UI.CommonIcon itemIcon;
        private global::UILabel _ItemNameLabel;
        private global::UILabel _typeLabel;
        private List<global::UILabel> _attrLabels = new List<global::UILabel>();
        private void GenAwake()
        {
            this._ItemNameLabel = this.transform.Find("_ItemNameLabel").GetComponent<global::UILabel>();
            this._typeLabel = this.transform.Find("_typeLabel").GetComponent<global::UILabel>();
        }
        /// <summary>
        /// Each child under "attrs" becomes one attribute label, in child order.
        /// </summary>
        public override void Awake()
        {
            GenAwake();
            Transform ani = transform.Find("attrs");
            for (int i = 0; i < ani.childCount; i++)
            {
                _attrLabels.Add(ani.GetChild(i).GetComponent<global::UILabel>());
            }

        }

        /// <summary>
        /// Attribute strings come from GetAttrShowArray at the furniture's level. Strings beyond
        /// the available labels are dropped, labels beyond the strings are blanked, and a null
        /// array blanks every label. For example, 2 strings with 4 labels fill labels 0 and 1 and
        /// blank 2 and 3. The icon needs itemIcon, which OnEnable sets.
        /// </summary>
        public void Init(HomeworldFurnitureInfo itemInfo)
        {
            this._ItemNameLabel.text = itemInfo.Def.name;

            var tempAttrShowArr = Dalnoro.Defined.HomeworldDefined.GetInstance().GetAttrShowArray(itemInfo.Def, (int)itemInfo.level);

            if (tempAttrShowArr != null)
            {
                for (int j = 0; j < tempAttrShowArr.Length; j++)
                {
                    if (_attrLabels.Count > j)
                    {
                        _attrLabels[j].text = tempAttrShowArr[j];
                    }
                    else
                    {
                        break;
                    }
                }
                for (int j = tempAttrShowArr.Length; j < _attrLabels.Count; j++)
                {
                    _attrLabels[j].text = "";
                }
            }
            else
            {
                for (int j = 0; j < _attrLabels.Count; j++)
                {
                    _attrLabels[j].text = "";
                }
            }

            Dalnoro.Hotfix.HotCommonIcon.InitFurniture(itemIcon,itemInfo,-1);
        }

        /// <summary>
        /// The slot's type number is shown through FurnitureType.GetName.
        /// </summary>
        public void SetType(int type)
        {
            this._typeLabel.text = Dalnoro.Enums.FurnitureType.GetName(type);
        }
        /// <summary>
        /// Shows the localized placeholder name and blanks the attributes. It also uses itemIcon,
        /// so it needs OnEnable to have run.
        /// </summary>
        public void Clear()
        {
            itemIcon.Clear();
            this._ItemNameLabel.text = Dalnoro.Defined.LangDefined.GetText("无");
            for (int j = 0; j < _attrLabels.Count; j++)
            {
                _attrLabels[j].text = "";
            }
        }

        /// <summary>
        /// Takes an icon component from the pool cache whenever none is held. OnDisable returns it
        /// and sets the field to null, so each enable gets a fresh icon.
        /// </summary>
        public override void OnEnable()
        {
            if (itemIcon == null)
            {
                itemIcon = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Bg/Icon").gameObject, itemIcon);
            }
        }

        public override void OnDisable()
        {
            if (itemIcon != null)
            {
                Dalnoro.App.Cache.GameObjectPoolManager.ManualDropToCache(itemIcon, true);
                itemIcon = null;
            }
        }
        public override void Start() {}
        public override void OnDestory()
        {

        }
    }
}

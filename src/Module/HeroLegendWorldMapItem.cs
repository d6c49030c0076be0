/*
 * Shows one difficulty tier on the hero legend world map: Awake finds the child widgets, Init
 * fills in the name, clear progress and lock, passed or current marker, and the look button opens
 * a preview of first-clear rewards. Awake must run before Init, OnEnable and OnDisable, because
 * they all use the widget fields it sets. Init and the preview handler both read
 * HeroLegendManager.GetSelectData(). The tier number saved by Init is what the preview later uses
 * to find its difficulty definition.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroLegendWorldMapItem : IGameHotFixItemInterface
    {
        UILabel _nameLabel;

        GameObject _lock;
        GameObject _passed;

        GameObject _select;

        public int Difficult {
            get { return _difficult; }
        }
        /// <summary>
        /// Tier number saved by Init and used again in OnClickPreView to fetch this tier's
        /// difficulty definition.
        /// </summary>
        int _difficult;
        GameObject _preViewBtn;
        public UILabel _processLabel;
        public UIProgressBar _processBar;
        /// <summary>
        /// The children are found by name, so renaming one in the prefab leaves Find returning null
        /// and the chained call throws. Label is searched under ProgressBar, so the bar must be
        /// found first.
        /// </summary>
        public override void Awake()
        {
            _nameLabel = base.transform.Find("NameLabel").GetComponent<UILabel>();
            _lock = transform.Find("Lock").gameObject;
            _passed = transform.Find("Passed").gameObject;
            _select = transform.Find("Select").gameObject;
            _processBar = transform.Find("ProgressBar").GetComponent<UIProgressBar>();
            _processLabel = _processBar.transform.Find("Label").GetComponent<UILabel>();
            _preViewBtn = transform.Find("lookBtn").gameObject;
        }
        public void Init(uint difficulty, string name)
        {
            // The selected data is read fresh on each call, so the item only shows progress as of
            // its last Init; call Init again after progress changes.
            HeroLegendData _data = HeroLegendManager.GetSelectData();
            _difficult = (int)difficulty;
            _nameLabel.text = name;
            float _clearRate = 0;
            // Tiers below the current difficulty count as fully cleared, the current tier is
            // measured node by node, and higher tiers show zero.
            if (_data.curDiffcut > difficulty)
            {
                _clearRate = 1f;
            }
            else if (_data.curDiffcut == difficulty)
            {
                //已经打过的
                int _totalCount = _data.diffcultDef.nodes.Count;
                // The total comes from the node count of the current difficulty definition, while
                // cleared is the number of LevelDatas entries marked isPass; for example, 6 nodes
                // with 4 passed gives 0.50 from the table below.
                int _clearCount = 0;
                for (int i = 0; i < _data.LevelDatas.Count; i++)
                {
                    if (_data.LevelDatas[i].isPass)
                    {
                        _clearCount++;
                    }
                }
                _clearRate = GetCountClearProgressShow(_totalCount, _clearCount);
            }
            else
            {
                _clearRate = 0;
            }

            // Rounds to a whole percent; 0.45 shows as "45%" and 1 as "100%".
            _processLabel.text = $"{(_clearRate * 100).ToString("0.")}%";
            _processBar.value = _clearRate;

            // Exactly one of passed and select can show, and only for reached tiers: a lower tier
            // shows passed, the current tier shows select, and a higher tier shows only lock.
            if (_data.curDiffcut >= difficulty)
            {
                if (_data.curDiffcut > difficulty)
                {
                    _select.SetActive(false);
                    _passed.SetActive(true);
                }
                else
                {
                    _select.SetActive(true);
                    _passed.SetActive(false);
                }
                _lock.SetActive(false);
            }
            else
            {
                _passed.SetActive(false);
                _select.SetActive(false);
                _lock.SetActive(true);
            }
        }
        /// <summary>
        /// Maps a cleared-node count to a bar fraction. Tiers with 5, 6 or 7 nodes use fixed
        /// tables, and 6 and 7 are not linear; any other node count uses a plain ratio.
        /// </summary>
        static float GetCountClearProgressShow(int nodeCount, int clearCount)
        {
            float _rate = 0;
            if (nodeCount == 5)
            {
                switch (clearCount)
                {
                    case 0:
                        _rate = 0.00f;
                        break;
                    case 1:
                        _rate = 0.20f;
                        break;
                    case 2:
                        _rate = 0.40f;
                        break;
                    case 3:
                        _rate = 0.60f;
                        break;
                    case 4:
                        _rate = 0.80f;
                        break;
                    case 5:
                        _rate = 1f;
                        break;
                    // A cleared count outside 0 to nodeCount matches no case, so the method
                    // returns 0; the same holds in the 6 and 7 tables.
                    default:
                        break;
                }
            }
            else if (nodeCount == 6)
            {
                switch (clearCount)
                {
                    case 0:
                        _rate = 0.00f;
                        break;
                    case 1:
                        _rate = 0.10f;
                        break;
                    case 2:
                        _rate = 0.20f;
                        break;
                    case 3:
                        _rate = 0.30f;
                        break;
                    case 4:
                        _rate = 0.50f;
                        break;
                    case 5:
                        _rate = 0.70f;
                        break;
                    case 6:
                        _rate = 1f;
                        break;
                    default:
                        break;
                }
            }
            else if (nodeCount == 7)
            {
                switch (clearCount)
                {
                    case 0:
                        _rate = 0.00f;
                        break;
                    case 1:
                        _rate = 0.15f;
                        break;
                    case 2:
                        _rate = 0.30f;
                        break;
                    case 3:
                        _rate = 0.45f;
                        break;
                    case 4:
                        _rate = 0.60f;
                        break;
                    case 5:
                        _rate = 0.75f;
                        break;
                    case 6:
                        _rate = 0.9f;
                        break;
                    case 7:
                        _rate = 1f;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // For example, 8 nodes with 2 cleared gives 2 / 8 = 0.25.
                _rate = (float)clearCount / nodeCount;
            }
            return _rate;
        }
        public override void OnEnable()
        {
            // The handler is added here and removed in OnDisable, so toggling the item does not
            // stack duplicate click handlers.
            UIEventListener.Get(_preViewBtn).onClick += OnClickPreView;
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_preViewBtn).onClick -= OnClickPreView;
        }
        private void OnClickPreView(GameObject go)
        {
            // Looks up the difficulty saved by Init; if no definition exists, the click does
            // nothing.
            HeroLegendDiffcultDefintion _def = HeroLegendManager.GetSelectData().levelDef.GetDiffcultDef((uint)this._difficult);
            if (_def != null)
            {
                ShowAwardParm _parm = new ShowAwardParm();
                // Keyed by item id and shared across every node of the tier, so rewards from
                // different levels build up in one dictionary.
                Dictionary<uint, long> dicItems = new Dictionary<uint, long>();

                for (int i = 0; i < _def.nodes.Count; i++)
                {
                    var _level = DuplicateDefined.GetInstance().GetLevelDefinition(_def.nodes[i].sectionId, _def.nodes[i].levelId);
                    if (_level != null)
                    {
                        //首次可掉落
                        List<DropDefinition> _awards = new List<DropDefinition>();
                        // Only first-clear drops are gathered, and a level with a null firstDrops
                        // adds no items.
                        if (_level.firstDrops != null)
                        {
                            for (int j = 0; j < _level.firstDrops.Length; j++)
                            {
                                _awards.AddRange(DropDefined.GetInstance().GetDropDefinitionList(_level.firstDrops[j]));
                            }
                        }

                        for (int j = 0; j < _awards.Count; j++)
                        {
                            DropDefinition _da = _awards[j];

                            // Each drop's item id and number go to ItemInfoHelper.AddItemCount
                            // along with the shared dictionary; the number is cast to uint first.
                            ItemInfoHelper.AddItemCount(dicItems, _da.GetDropDefinitionSpecificData().itemId, (uint)_da.GetDropDefinitionSpecificData().number);
                        }

                        // The arrays are rebuilt at the dictionary's current size, so itemId[i]
                        // and itemNum[i] always refer to the same entry.
                        _parm.itemId = new uint[dicItems.Keys.Count];
                        _parm.itemNum = new long[dicItems.Keys.Count];

                        var index = 0;
                        foreach (var _id in dicItems.Keys)
                        {
                            _parm.itemId[index] = _id;
                            _parm.itemNum[index] = dicItems[_id];
                            index++;
                        }

                        _parm.title = LangDefined.GetText("奖励预览");
                        _parm.des = "";
                        // Opens the reward panel with the arrays built so far and the localized
                        // title.
                        UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeNormalAwardPanel, _parm);
                    }
                }
            }
        }
        public override void Start()
        {
        }
        public override void OnDestory()
        {
        }
    }
}

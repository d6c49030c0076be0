/*
 * Shows one forging cost entry and tracks what the player has supplied for it. Init takes an award
 * definition: materials are checked against the owned item count, equipment must be picked through
 * a selection panel opened on click, and other types show a plain count. IsEnough reports whether
 * the entry is covered, and costList turns the selected equipment into per-piece amounts for a
 * request. OnDisable returns the pooled icon and clears the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    //装备消耗数据信息
    public class EquipnDetermineCostInfo
    {
        public EquipInfo equipInfo;

        /// <summary>
        /// How many pieces of equipInfo a request consumes, which can be fewer than its own count.
        /// </summary>
        public int count;

        public EquipnDetermineCostInfo(EquipInfo equipInfo, int count)
        {
            this.equipInfo = equipInfo;
            this.count = count;
        }
    }
    //锻造材料显示和材料消耗操作
    public class ArtifactInscriptionDetermineItem : IGameHotFixItemInterface
    {
        private CommonIcon _icon;

        private UILabel _numLabel;

        private GameObject _add;

        private AwardInfoDefinition _def;

        public AwardInfoDefinition def
        {
            get
            {
                return _def;
            }
            set
            {
                _def = value;
            }
        }

        /// <summary>
        /// Equipment chosen in the selection panel; OnConfirm replaces it as a whole, and Init and
        /// OnDisable clear it.
        /// </summary>
        public List<EquipInfo> selectList = new List<EquipInfo>();

        //请求里面的装备消耗列表
        public List<EquipnDetermineCostInfo> costList
        {
            // Walks the selection in order, taking whole stacks until one covers the remainder;
            // that stack is taken in part and ends the walk. With _def.count 5 and stacks of 3 and
            // 4 it yields 3 then 2, and a short selection yields only what was selected.
            get
            {
                List<EquipnDetermineCostInfo> list = new List<EquipnDetermineCostInfo>();
                int tempCount = 0;
                for (int i = 0; i < selectList.Count; i++)
                {
                    EquipInfo info = selectList[i];
                    if (tempCount + info.count >= _def.count)
                    {
                        list.Add(new EquipnDetermineCostInfo(info, _def.count - tempCount));
                        break;
                    }
                    else
                    {
                        tempCount += info.count;
                        list.Add(new EquipnDetermineCostInfo(info, info.count));
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// A null definition, or a type other than material or equipment, counts as satisfied; with
        /// isShow set, a shortfall also shows a floating tip. Equipment is checked through
        /// SelectAll, so an overfilled selection still passes.
        /// </summary>
        public bool IsEnough(bool isShow)
        {
            if (_def == null)
            {
                return true;
            }
            //如果是材料
            if (_def.type == (byte)AwardType.Material)
            {
                if (ItemManager.GetItemCount(_def.id) >= _def.count)
                {
                    return true;
                }
                else
                {
                    if (isShow)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("资源不足"));
                    }
                }
            }
            else if (_def.type == (byte)AwardType.Equip)
            {
                if (SelectAll() >= _def.count)
                {
                    return true;
                }
                else
                {
                    if (isShow)
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("未选择消耗的装备"));
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }
        //初始化节点
        public override void Awake()
        {
            _numLabel = transform.Find("NumLabel").GetComponent<UILabel>();
            _add = transform.Find("Add").gameObject;
        }
        //初始化数据
        public void Init(AwardInfoDefinition def)
        {
            _def = def;
            _add.SetActive(false);//初始化加号为不显示
            selectList.Clear();//清除所选装备
                               //加载消耗的图标
            ItemManager.OnCountChange -= OnCountChange;
            if (_icon == null)
            {
                // An icon is taken from the shared pool only when none is held; OnDisable hands it
                // back and nulls it, so the next Init fetches another.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(transform.Find("Icon").gameObject, _icon);
            }
            UIUtil.UpdateIcon(_icon, _def.id, _def.type, 0, true, false, 45, null, TipsTriggerType.LongPress, 2);
            //绑定解绑事件
            if (_def.type == (byte)AwardType.Material)
            {
                if (ItemManager.GetItemCount(_def.id) >= _def.count)
                {
                    _numLabel.text = TextUtil.ShowCostNum(_def.count);
                }
                else
                {
                    // A shortfall wraps the count in colour markup and listens for count changes,
                    // so the label can update once enough is owned.
                    _numLabel.text = string.Format("[C][D61818]{0}[-][/C]", TextUtil.ShowCostNum(_def.count));
                    ItemManager.OnCountChange += OnCountChange;
                }

            }
            else if (_def.type == (byte)AwardType.Equip)
            {
                _add.SetActive(true);
                // Equipment shows selected/required, with the plus sign visible until RefresEquip
                // finds the selection complete.
                _numLabel.text = SelectAll() + "/" + TextUtil.ShowCostNum(_def.count);
            }
            else
            {
                _numLabel.text = TextUtil.ShowCostNum(_def.count);
            }
        }

        public void RefresEquip()
        {
            if (_def != null && _def.type == (byte)AwardType.Equip)
            {
                int sum = SelectAll();
                _add.SetActive(sum < _def.count);
                _numLabel.text = sum + "/" + TextUtil.ShowCostNum(_def.count);
            }
        }

        /// <summary>
        /// Ignores other items. Once the owned count reaches the requirement it unsubscribes
        /// itself, so a later drop below it is not shown until Init runs again.
        /// </summary>
        private void OnCountChange(uint id, long arg2)
        {
            if (_def != null && _def.type == (byte)AwardType.Material && _def.id == id)
            {
                if (ItemManager.GetItemCount(_def.id) >= _def.count)
                {
                    ItemManager.OnCountChange -= OnCountChange;
                    _numLabel.text = TextUtil.ShowCostNum(_def.count);
                }
                else
                {
                    _numLabel.text = string.Format("[C][D61818]{0}[-][/C]", TextUtil.ShowCostNum(_def.count));
                }
            }
        }

        /// <summary>
        /// Sums the selected stack counts, capped at the required count: stacks of 3 and 4 against
        /// 5 return 5. _def must already be set.
        /// </summary>
        private int SelectAll()
        {
            int count = 0;
            for (int i = 0; i < selectList.Count; i++)
            {
                count += selectList[i].count;
            }
            if (count > _def.count)
            {
                return _def.count;
            }
            return count;
        }

        public override void OnDestory()
        { 

        }

        /// <summary>
        /// Because the icon is returned and the selection cleared, the entry must be initialised
        /// again before reuse.
        /// </summary>
        public override void OnDisable()
        {
            if (_icon != null)
            {
                GameObjectPoolManager.ManualDropToCache<CommonIcon>(_icon, true);
                _icon = null;
            }
            ItemManager.OnCountChange -= OnCountChange;
            selectList.Clear();//清除所选装备
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
        }

        private void OnItemClick(GameObject go)
        {
            if (_def != null && _def.type == (byte)AwardType.Equip)
            {
                //进行判断没有添加足够的时候才弹出
                if (SelectAll() < _def.count)
                {
                    //弹出
                    AlertInfo info = new AlertInfo();
                    info.OnConfirm = OnConfirm;
                    // The selection panel receives the equipment id, the required count and a
                    // holder for the callback; its confirmed result comes back through OnConfirm.
                    UIManager.ShowModule(HotfixUIModuleName.EquipCostSelectPanel, new object[] { _def.id, _def.count, info });
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("已添加足够的资源"));
                }

            }
        }

        /// <summary>
        /// Any previous selection is dropped; a result that is not a List of EquipInfo leaves the
        /// selection empty without refreshing the label.
        /// </summary>
        private void OnConfirm(object obj)
        {
            selectList.Clear();//清除上一次选择的装备
            if (obj is List<EquipInfo>)
            {
                List<EquipInfo> arg = obj as List<EquipInfo>;
                selectList.AddRange(arg);//添加这一次装备
                RefresEquip();
            }
        }

        public override void Start()
        {

        }
    }
}

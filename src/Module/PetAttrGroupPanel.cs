/*
 * Lists a pet's attribute totals in a fixed set of rows, adding (+N) after a value when the pet's
 * dependents contribute to that attribute, and shrinks the background to fit the rows in use.
 * Awake wraps every child of AttrGrid in a PetAttrGroupAttr and records the background's prefab
 * height. Init takes a PetNewInfo and rebuilds the rows: first from the pet's own attributes, then
 * from attributes that only the dependents provide, stopping when the rows run out.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class PetAttrGroupPanel : IGameHotFixPanelInterface
    {
		List<PetAttrGroupAttr> _attAddList = new List<PetAttrGroupAttr>();
		UIWidget _bg;
		/// <summary>
		/// Background height from the prefab with all rows shown; every later height is derived
		/// from this value, not from the current height.
		/// </summary>
		int _bgH;

		UIGrid _grid;

		PetNewInfo _info;

		public override void Awake()
		{
			_bg = transform.Find("Bg").GetComponent<UIWidget>();
			_bgH = _bg.height;
			_grid = transform.Find("AttrGrid").GetComponent<UIGrid>();
			for (int i = 0; i < _grid.transform.childCount; i++)
			{
				PetAttrGroupAttr attr = new PetAttrGroupAttr(_grid.transform.GetChild(i));
				_attAddList.Add(attr);
			}
		}

		public override void Init(object obj = null, bool isResume = false)
		{
			_info = obj as PetNewInfo;
			RefreshAttr();
		}

		private void RefreshAttr()
		{
            // The dependents' attributes are summed into one table; for example, two dependents
            // adding 50 and 30 attack give 80.
            var petAttr = NewPetCalculateUtil.GetPetAttr(_info, false, true);
            var dependentsAttr = new Qingame.Collections.DoubleTable();
            for(int i = 0; i < _info.dependents.Count; i++)
            {
                var attr = NewPetCalculateUtil.GetDependentsAttr(_info.dependents[i]);
				foreach(var item in attr.source)
                {
                    dependentsAttr.AddValue(item.Key, item.Value);
                }
            }
            int index = 0;
            foreach (var item in petAttr.source)
            {
                if (index >= _attAddList.Count)
                    break;
                string key = item.Key;
                var value = item.Value;
                AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(key);
                // Keys without a definition are skipped without using a row.
                if (def == null)
                    continue;

                _attAddList[index].gameObject.SetActive(true);
                var dependentsValue = dependentsAttr.GetValue(key);
                // Zeroing each consumed key leaves in dependentsAttr only the attributes the pet
                // itself lacks, and the second loop shows those.
                dependentsAttr.SetValue(key, 0);
                if (dependentsValue > 0)
                {
                    // For example, a base of 1000 with 80 from dependents shows 1000(+80), with
                    // each part formatted by GetShowValue.
                    string v = string.Format("(+{0})", AttributeDefined.GetInstance().GetShowValue(def, dependentsValue));
                    if (!def.isPercentage)
                        _attAddList[index].SetStr(def.typeName, AttributeDefined.GetInstance().GetShowValue(def, value) + v);
                    else
                        _attAddList[index].SetStr(def.typeName, AttributeDefined.GetInstance().GetShowValue(def, value) + v);
                }
                else
                {
                    if (!def.isPercentage)
                        _attAddList[index].SetStr(def.typeName, AttributeDefined.GetInstance().GetShowValue(def, value));
                    else
                        _attAddList[index].SetStr(def.typeName, AttributeDefined.GetInstance().GetShowValue(def, value));
                }
                index++;
            }

            //没有初始值
            foreach (var item in dependentsAttr.source)
            {
                if (index >= _attAddList.Count)
                    break;
                string key = item.Key;
                var value = item.Value;
                // Zero entries, including keys already consumed by the first loop, take no row and
                // are shown as 0(+N) only when positive.
                if (value > 0)
                {
                    AttributeDefinition def = AttributeDefined.GetInstance().GetAttributeDefinition(key);
                    if (def == null)
                        continue;

                    _attAddList[index].gameObject.SetActive(true);
                    string v = string.Format("0(+{0})", AttributeDefined.GetInstance().GetShowValue(def, value));
                    if (!def.isPercentage)
                        _attAddList[index].SetStr(def.typeName, v);
                    else
                        _attAddList[index].SetStr(def.typeName, v);
                    index++;
                }
            }
			
			// Shrinks by one cell height per unused row; for example, 8 rows with 5 used and
			// cellHeight 40 removes 120 from the prefab height.
			if (_attAddList.Count > index)
			{
				for (int i = index; i < _attAddList.Count; i++)
				{
					_attAddList[i].gameObject.SetActive(false);
				}
				_bg.height = (int)(_bgH - (_attAddList.Count - index) * _grid.cellHeight);
			}
			else
			{
				_bg.height = _bgH;
			}
			_grid.Reposition();
        }

		public override void OnClose(GameObject button = null)
		{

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

	/// <summary>
	/// One attribute row: the UILabel on the row itself holds the value, and its child Label holds
	/// the attribute name.
	/// </summary>
	public class PetAttrGroupAttr
	{

		UILabel _nameLabel;
		UILabel _valueLabel;
		public GameObject gameObject;

		public PetAttrGroupAttr(Transform tf)
		{
			this.gameObject = tf.gameObject;
			_valueLabel = tf.GetComponent<UILabel>();
			_nameLabel = tf.transform.Find("Label").GetComponent<UILabel>();
		}

		public void SetStr(string str1, string str2)
		{
			_nameLabel.text = str1;
			_valueLabel.text = str2;
		}
	}
}

/*
 * One row of the attribute help list. The title is the attribute's type name and the body is its
 * "des" text. Rows are stacked by hand: each row reads the previous row's bottom from a dictionary
 * shared by all rows and then writes its own bottom there.
 */
using System.Collections.Generic;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Item;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class HeroAttrDesItem : IGameHotFixItemInterface
    {
        private UILabel _titleLabel;
        private UILabel _desLabel;
        private UIWidget _tex;

        public override void Awake()
        {
            _titleLabel = transform.Find("TitileLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _tex = _desLabel.transform.Find("Sprite (5)").GetComponent<UIWidget>();
        }

        /// <summary>
        /// The "des" key is read with the indexer, so callers pass only definitions that contain
        /// it. The rows must be initialised in index order, because each one reads the entry of
        /// index - 1.
        /// </summary>
        public void Init(AttributeDefinition def, float value, int index, Dictionary<int, int> dic)
        {
            _titleLabel.text = def.typeName;
            _desLabel.text = def.passHotData["des"];
            // Anchors are reset and updated so that _tex height matches the new description text
            // before it is used below.
            _tex.ResetAnchors();
            _tex.UpdateAnchors();
            float lastY = dic.ContainsKey(index - 1)?dic[index - 1]:0;
            transform.localPosition = new Vector3(0, lastY);
            // Stores the top of the next row. For example, row 0 at y 0 with _tex height 100 and a
            // value of 20 stores -120, so row 1 is placed at y -120.
            dic[index] = (int)(transform.localPosition.y - _tex.height - value);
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

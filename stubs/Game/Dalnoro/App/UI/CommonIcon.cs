// Stand-in for the client's CommonIcon: the item/hero icon view; its parts are filled on Awake; it keeps what it shows (id, type, count, data, labels, states).
// Init redraws it (Refresh: an equipment's image name, RefreshEquipView; the drawing itself is left out).
using System;
using Dalnoro.App.Pet;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Module;
using UnityEngine;

namespace Dalnoro.App.UI
{
    public class CommonIcon : MonoBehaviour
    {
        private bool _isAwake;
        private byte _rank;
        private uint _changIconId;
        private ItemSelector _rankSelector;
        private ItemRarityEffects _rarityEffects;
        private bool _isShowRarityEffect = true;
        private long _id;
        private long _type;
        private long _count;
        private long _getNum;
        private object _data;
        private byte _quality;
        private int _width = 100;
        private int _height = 100;
        private bool _gray;
        private bool _commonLabel;

        public bool isSelect;
        public bool isTrigger;
        public bool isShowBorder = true;
        public bool IsCache;
        public string numLabel;
        public string nameLabel;

        public Transform Star
        {
            get { return transform.Find("Star"); }
        }

        public void Awake()
        {
            ViewParts.Fill(this);
            _isAwake = true;
        }

        internal void SetData(long id, long type, long count)
        {
            _id = id;
            _type = type;
            _count = count;
            _changIconId = (uint)id;
            numLabel = count > 0 ? count.ToString() : string.Empty;
        }

        public void Init(EquipInfo info)
        {
            _data = info;
        }

        public void Init(object info)
        {
            _data = info;
        }

        public void Init(object kind, object data, long level = 0, int rank = 0, bool isShowBorder = true, long iconId = 0)
        {
            _data = data;
            _type = kind is IConvertible ? Convert.ToInt64(kind) : 0;
            _rank = (byte)(level != 0 ? level : rank);
            this.isShowBorder = isShowBorder;
            if (iconId != 0)
            {
                _changIconId = (uint)iconId;
            }
            Refresh();
        }

        public void Init(object kind, object data, bool isShowBorder, int rank = 0, uint iconId = 0)
        {
            Init(kind, data, 0, rank, isShowBorder, iconId);
        }

        public void InitPet(object petInfo)
        {
            _data = petInfo;
        }

        public string RefreshEquipView()
        {
            return _data != null ? _data.ToString() : string.Empty;
        }

        // The icon's redraw: an equipment's (kind 3, as src's Init of an EquipInfo gives it) takes its image's name; the drawing
        // itself is left out.
        public void Refresh()
        {
            if (_type == 3)
            {
                RefreshEquipView();
            }
        }

        public void Clear()
        {
            _id = 0;
            _type = 0;
            _count = 0;
            _getNum = 0;
            _data = null;
            isSelect = false;
            numLabel = string.Empty;
            nameLabel = string.Empty;
        }

        public void SetSize(int width, int height, bool isOpenButton = true)
        {
            _width = width;
            _height = height;
        }

        public int GetIconWidth()
        {
            return _width;
        }

        public void SetGetNum(long num)
        {
            _getNum = num;
        }

        // The label's scale and effect are drawing only.
        public void SetGetNum(long num, float scale, bool effect)
        {
            _getNum = num;
        }

        public void SetGray(bool gray)
        {
            _gray = gray;
        }

        public void SetCommonLabel(bool show)
        {
            _commonLabel = show;
        }

        public void SetQuality(byte quality)
        {
            _quality = quality;
        }

        public BasePropertyDefinition UpdateIcon(long id, long type, long count = 0, bool isShowBetter = false, bool isTrigger = true, int depth = 0, GameObject gameObject = null, Enums.TipsTriggerType tipsType = Enums.TipsTriggerType.Click, byte iconTipsType = 0)
        {
            return UIUtil.UpdateIcon(this, id, type, count, isShowBetter, isTrigger, (uint)depth, gameObject, tipsType, iconTipsType);
        }

        public BasePropertyDefinition UpdateIconShow(long id, long type, long count = 0, bool isShowBetter = false, GameObject gameObject = null, Enums.TipsTriggerType tipsType = Enums.TipsTriggerType.Click, byte bgSize = 2)
        {
            return UIUtil.UpdateIconShow(this, id, type, count, isShowBetter, gameObject, tipsType, bgSize);
        }
    }
}

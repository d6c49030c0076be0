/*
 * Shows a tip card for one talent: its icon, its level as current/maximum, its current and next
 * attribute value, the upgrade cost, and a lock or an equip/remove state. A uint passed to Init
 * leads to Refresh, which reads the talent's definition and the player's level from
 * TaixuMirageManager and sets every widget. The fields _talentId, _costPoint, _isMax, _isLock,
 * _haveLevel and isRemove are set by Refresh and ShowLock, and the click handlers read them, so
 * the buttons act on the last refresh. OnEnable and OnDisable attach and detach the button clicks
 * and manager events, and each level-up or seat-change event triggers a new Refresh.
 */
namespace Dalnoro.Module
{
    using UnityEngine;
    using Dalnoro.Defined;
    using Dalnoro.Hotfix;
    using Dalnoro.App.UI;
    using Dalnoro.Enums;
    using System;
    using Dalnoro.App.TaixuMirage;

    class TaixuMirageTalentTipsSkin : IGameHotFixTipsSkinInterface
    {
        /// <summary>
        /// Background widget used for width. It is set in Init or InitBg, not in Awake, so GetWidth
        /// returns 0 before either runs.
        /// </summary>
        UIWidget bg;
        IconLoad icon;
        GameObject lockGo;
        UILabel lockLabel;
        UILabel _nameLabel;
        UILabel _levelLabel;
        UILabel _costLabel;
        AttrGroup _attrGroup1;
        GameObject _upgradeBtn;
        GameObject _equipBtn;
        GameObject _equipLabel;
        GameObject _removeLabel;
        UIWidget _equipWidge;
        UIWidget _upgradeWidge;
        /// <summary>
        /// True when the talent is at its last defined level. It greys the upgrade button, hides
        /// the cost and blocks OnClickUpgrade.
        /// </summary>
        bool _isMax;
        /// <summary>
        /// True once the talent has at least level 1. Only then is the equip button shown and
        /// OnClickEquip allowed to act.
        /// </summary>
        bool _haveLevel;
        uint _talentId;
        /// <summary>
        /// Cost of the next level, kept so OnClickUpgrade can compare it with the remaining points.
        /// It is not reset at max level, but _isMax makes the click return first.
        /// </summary>
        uint _costPoint;
        UIGrid _btnGrid;
        bool _isLock;
        /// <summary>
        /// True when the talent sits in the enable list at exactly the seat currently chosen. The
        /// equip button then shows its remove label, and a click takes the talent out of that seat
        /// instead of equipping it.
        /// </summary>
        bool isRemove;

        public override void Awake()
        {
            _attrGroup1 = new AttrGroup(transform.Find("CommonShow/ShowGrid/Item0"));
            // Only one attribute row is used, so the second row in the prefab is hidden when it
            // exists.
            transform.Find("CommonShow/ShowGrid/Item1")?.gameObject.SetActive(false);

            _nameLabel = transform.Find("CommonShow/NameLabel").GetComponent<UILabel>();
            _levelLabel = transform.Find("CommonShow/LevelLabel").GetComponent<UILabel>();
            _costLabel = transform.Find("CommonShow/NexLabel/NumLabel").GetComponent<UILabel>();

            _upgradeBtn = transform.Find("btnGrid/ResearchButton").gameObject;
            _upgradeWidge = _upgradeBtn.GetComponent<UIWidget>();
            _equipBtn = transform.Find("btnGrid/EquipmentButton").gameObject;
            _equipLabel = transform.Find("btnGrid/EquipmentButton/LabelAdd").gameObject;
            _removeLabel = transform.Find("btnGrid/EquipmentButton/LabelRemove").gameObject;
            _equipWidge = _equipBtn.GetComponent<UIWidget>();

            this.icon = transform.Find("CommonShow/SelectedItem/Icon").AddComponent<IconLoad>();

            this.lockGo = transform.Find("CommonShow/SelectedItem/Lock").gameObject;

           
            _btnGrid = transform.Find("btnGrid").GetComponent<UIGrid>();

            lockLabel = transform.Find("locklable").GetComponent<UILabel>();
        }

        public override int GetWidth()
        {
            if (bg!=null)
            {
                return bg.width;
            }
            return 0;
        }

        /// <summary>
        /// Recomputes all shown state for a talent. ShowLock runs first because the upgrade
        /// button's visibility at the end depends on _isLock. The level is 0 for a talent not yet
        /// learned and N for level N. With 5 defined levels and level 2, the current value comes
        /// from levelDefine[1], and the next value and cost come from levelDefine[2]. The level
        /// label reads "2/5".
        /// </summary>
        public void Refresh(uint talentId)
        { 
            // Reset here because only the max-level branch below sets it back to true.
            _isMax = false;
                _talentId = talentId;
            TaixuMirageTalentDefinition def = TaixuMirageTalentDefined.GetInstance().GetDef(talentId);
            ShowLock(def);
            this.icon.Init(Dalnoro.Enums.HotfixAssetChildPath.CampTalent, def.icon);

            int totalLevel = def.levelDefine.Count;
            var mLevel = TaixuMirageManager.GetMasterInfoLevel(talentId);
            _haveLevel = mLevel != 0;
                // An unlearned talent shows 0 as its current value and the first level's value and
                // cost as its next step.
                if (mLevel == 0)
            {
                var firstDef = def.levelDefine[0];
                AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(firstDef.attrType);

     
                string attrName = AttributeDefined.GetInstance().GetName(firstDef.attrType);
                string value = AttributeDefined.GetInstance().GetShowValue(attrDef, 0);
                string nextValue = AttributeDefined.GetInstance().GetShowValue(attrDef, firstDef.attrValue);

                this._attrGroup1.Show(attrName, value, nextValue);

                this._costLabel.text = firstDef.costPointNum.ToString();
                _costPoint = firstDef.costPointNum;
            }
            else
                {
                // Level N lives at index N-1, since levelDefine is zero-based and level 0 has no
                // entry.
                TaixuMirageTalentLvDefinition ldef = def.levelDefine[mLevel - 1];
                AttributeDefinition attrDef = AttributeDefined.GetInstance().GetAttributeDefinition(ldef.attrType);

                string value = AttributeDefined.GetInstance().GetShowValue(attrDef, ldef.attrValue);
                string attrName = AttributeDefined.GetInstance().GetName(ldef.attrType);
                 
                // A next entry exists only below the top level. At level 5 of 5 there is none, so
                // the talent is marked max and the next value label is hidden.
                if (mLevel< def.levelDefine.Count)
                {
                    var nextDef = def.levelDefine[mLevel];
                    string nextValue = AttributeDefined.GetInstance().GetShowValue(attrDef, nextDef.attrValue);
                    this._attrGroup1.Show(attrName, value, nextValue);

                    this._costLabel.text = nextDef.costPointNum.ToString();
                    _costPoint = nextDef.costPointNum;
                }
                else
                {
                    _isMax = true;
                     
                    this._attrGroup1.Show(attrName, value, null);
                }
                TaixuMirageMasterInfo mirageInfo = TaixuMirageManager.GetMirageMasterInfo(_talentId);
                // IndexOf returns -1 when the talent is in no seat. Comparing -1 with the uint
                // seat index widens both to long, so -1 never matches and isRemove stays false.
                int inseatIndex= TaixuMirageManager.GetMasterEnableList().IndexOf(mirageInfo);
                uint chooseMasterSeatIndex = TaixuMirageManager.curChooseMasterSeatIndex;

                isRemove = inseatIndex == chooseMasterSeatIndex;

                _removeLabel.SetActive(isRemove);
                _equipLabel.SetActive(!isRemove);
            }

            this._upgradeWidge.SetGray(this._isMax);
            this._costLabel.gameObject.SetActive(!this._isMax);

            this._nameLabel.text = def.name;
            this._levelLabel.text = string.Format("{0}/{1}", mLevel, totalLevel);

            this._equipBtn.SetActive(_haveLevel);
            this._upgradeBtn.SetActive(!_isLock);
            this._btnGrid.Reposition();
        }

        /// <summary>
        /// Decides whether the next level is locked. The level being reached, levelDefine[curLv],
        /// may require the talent whose id is one lower to have at least preLevel. For example,
        /// with preLevel 3 and that talent at level 2, the lock icon and a localized message
        /// containing 3 are shown. A preLevel of 0, or a talent already at max level, counts as
        /// unlocked.
        /// </summary>
        private void ShowLock(TaixuMirageTalentDefinition def)
        {
            int curLv = TaixuMirageManager.GetMasterInfoLevel(def.id);
            if (def.levelDefine.Count > curLv)
            {
                var preLevel = def.levelDefine[curLv].preLevel;
                if (!(preLevel != 0 && TaixuMirageManager.GetMasterInfoLevel(def.id - 1) < preLevel))
                {
                    _isLock = false;
                    lockGo.SetActive(false);
                    lockLabel.gameObject.SetActive(false);
                    return;
                }
                else
                {
                    lockLabel.gameObject.SetActive(true);
                    lockLabel.text = LangDefined.GetText(string.Format("需上一精通修炼等级达到[c][FFF258]{0}[-][/c]", preLevel));
                }
            }
            else
            {
                _isLock = false;
                lockGo.SetActive(false);
                lockLabel.gameObject.SetActive(false);
                return;
            }
            _isLock = true;
            lockGo.SetActive(true);
        }
        /// <summary>
        /// Only a boxed uint triggers a refresh. Any other argument, such as an int, leaves the
        /// labels as they were.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            bg = transform.Find("Bg").GetComponent<UIWidget>();
            if (obj is uint)
            {
                Refresh((uint)obj);
            }
        }

        public override UIWidget InitBg()
        {
            bg = transform.Find("Bg").GetComponent<UIWidget>();
            return bg;
        }

        public override void OnClose(GameObject button = null)
        { 
        }

        public override void OnDestory()
        { 
        }

        public override void Start()
        { 
        }

        /// <summary>
        /// Also removes the pending OnRemoveMaster handler that OnClickEquip may have added, so a
        /// swap still waiting when the tip hides never completes.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_upgradeBtn).onClick -= OnClickUpgrade;
            UIEventListener.Get(_equipBtn).onClick -= OnClickEquip;
            TaixuMirageManager.OnMasterLevelUp -= OnRegMasterLevelUpCallback;
            TaixuMirageManager.OnEnableMasterChange -= OnEnableMasterChange;
            TaixuMirageManager.OnRemoveMaster -= OnWaitforRemoveMasterCallback;
        }

        /// <summary>
        /// OnRemoveMaster is not attached here. It is attached only for the length of one seat swap
        /// in OnClickEquip.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_upgradeBtn).onClick += OnClickUpgrade;
            UIEventListener.Get(_equipBtn).onClick += OnClickEquip;
            TaixuMirageManager.OnEnableMasterChange += OnEnableMasterChange;
            TaixuMirageManager.OnMasterLevelUp += OnRegMasterLevelUpCallback;
        }
        private void OnEnableMasterChange()
        {
            Refresh(_talentId);
        }

        /// <summary>
        /// Handles the equip button in three cases. If the talent is in the chosen seat, it asks
        /// for the talent to be taken out with the false form of ReqAddMaster. If the talent is in
        /// no seat, it is added to the chosen seat, clearing any occupant first. If the talent is
        /// in a different seat, the talent and the chosen seat's occupant change places locally.
        /// </summary>
        public void OnClickEquip(GameObject btn)
        {
            if (!_haveLevel)
                return;

            var info = TaixuMirageManager.GetMirageMasterInfo(_talentId);
            int inseatIndex= TaixuMirageManager.GetMasterEnableList().IndexOf(info);
            uint curIndex = TaixuMirageManager.curChooseMasterSeatIndex;

            if (isRemove)
            {
                TaixuMirageManager.ReqAddMaster(info.id, false);
                return;
            }
            if (inseatIndex == -1)
            {
                TaixuMirageMasterInfo curInfo = null;
                // The chosen seat counts as occupied only when the enable list is long enough to
                // have an entry at that index.
                if (TaixuMirageManager.GetMasterEnableList().Count> curIndex)
                {
                    curInfo =  TaixuMirageManager.GetMasterEnableList()[(int)curIndex];
                }
                if (curInfo!=null)
                {
                    // Removing the handler before adding it keeps the handler attached only once
                    // after repeated clicks. The request to add this talent is sent only after the
                    // occupant's removal is reported.
                    TaixuMirageManager.OnRemoveMaster -= OnWaitforRemoveMasterCallback;
                    TaixuMirageManager.OnRemoveMaster += OnWaitforRemoveMasterCallback;
                    TaixuMirageManager.ReqAddMaster(curInfo.id, false);
                    return;
                }
                TaixuMirageManager.ReqAddMaster(info.id, true);
            }
            else
            {
                // For example, if the talent is at seat 0 and seat 2 is chosen and holds X, X is
                // passed for seat 0 and the talent for seat 2. If the list is shorter than the
                // chosen index, null is passed for the old seat.
                TaixuMirageMasterInfo curInfo = null;
                if (TaixuMirageManager.GetMasterEnableList().Count> curIndex)
                {
                    curInfo = TaixuMirageManager.GetMasterEnableList()[(int) curIndex];
                }
                
                TaixuMirageManager.InsertMasterInfoEnable((uint) inseatIndex, curInfo);
                TaixuMirageManager.InsertMasterInfoEnable(curIndex, info);
                this.Refresh(_talentId);
                // After updating itself, this dispatch also reaches this skin's own
                // OnEnableMasterChange, which refreshes it again.
                TaixuMirageManager.DispatchEnableMasterChange();
            }
        }
        /// <summary>
        /// Second step of equipping into an occupied seat. It detaches itself so that only one
        /// removal is awaited, then requests that the talent shown be added. The removed id passed
        /// in is not used.
        /// </summary>
        public void OnWaitforRemoveMasterCallback(uint id)
        {
            TaixuMirageManager.OnRemoveMaster -= OnWaitforRemoveMasterCallback;
            TaixuMirageManager.ReqAddMaster(TaixuMirageManager.GetMirageMasterInfo(_talentId).id, true);
        }
        public void OnClickUpgrade(GameObject btn)
        {
            if (this._isMax)
                return;
            if (_isLock)
                return;
            // Upgrading is requested only when the remaining points cover the cost cached by the
            // last Refresh. Otherwise a localized floating tip is shown.
            if (TaixuMirageManager.GetLastSkillPoint() >= _costPoint)
            {
                TaixuMirageManager.ReqMasterLevelUp(_talentId);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("精通点不足"));
            }
            
        }

        /// <summary>
        /// Refreshes the talent on display whatever talent id the event carries, so a level-up of
        /// any talent also redraws this tip.
        /// </summary>
        private void OnRegMasterLevelUpCallback(uint talentId)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("升级成功"));
            Refresh(_talentId);
        }

        public class AttrGroup
        {
            public Transform transform;
            UILabel _attrNameLabel;
            UILabel _attrValueLabel;
            UILabel _attrValueNextLabel;

            public AttrGroup(Transform transform)
            {
                this.transform = transform;
                this._attrNameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
                this._attrValueLabel = transform.Find("CurrentLabel").GetComponent<UILabel>();
                this._attrValueNextLabel = transform.Find("NextLabel").GetComponent<UILabel>();
            }

            /// <summary>
            /// A null or empty next value hides the next-value label and sets its text to a single
            /// space.
            /// </summary>
            public void Show(string attrName, string value, string nextValue)
            {
                this._attrNameLabel.text = attrName;
                this._attrValueLabel.text = value;
                this._attrValueNextLabel.gameObject.SetActive(!string.IsNullOrEmpty(nextValue));
                this._attrValueNextLabel.text = string.IsNullOrEmpty(nextValue) ? " " : nextValue;
            }
        }
    }
}

/*
 * Detail view for a single pet, built on PetGetPanel. Besides the model, name, quality and
 * attributes, it shows the pet level, the first reward of the pet's award and all of the pet's
 * skills. Clicking the award icon sends a claim request only for an active pet whose award is not
 * yet at its limit. The matching award event then refreshes the red point and the icon.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Qingame.Utils;
using Dalnoro.App.Award;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Loader;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class PetDetailPanel : PetGetPanel
    {
        private CommonIcon _awardIcon;
        private GameObject _redPoint;
        private UILabel _levelLabel;
        private UILabel _rewardLabel;

        public override void Awake()
        {
            base.Awake();
            // Overrides the base Awake, which lets a mask click close the panel.
            maskClickClose = false;
            _awardIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("AwardIcon"));
            _awardIcon.isTrigger = true;
            _awardIcon.SetSize(80, 80);
            _redPoint = transform.Find("AwardIcon/Red").gameObject;
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            _rewardLabel = transform.Find("AwardIcon/ReWardLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            base.Init(obj, isResume);
            // base.Init sets _info only when the argument is a PetNewInfo.
            if (_info != null)
            {
                RefreshIcon();
                RefreshRedPoint();
                // Base Init skips its own skill refresh when the object is named PetDetailPanel,
                // so this call fills the skill grid with every current skill, paired with the
                // advance skills that AdvanceSkill returns for this advance definition and 0.
                RefreshSkill(_info.CurrentAllInfo, false, HotNewPetAdwanceDefintion.AdvanceSkill(_info.petAdvanceDef, 0));
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();
            HotfixEventUtil.RemoveEventListener("NewPetAwardEvent", NewPetAwardEvent);
            UIEventListener.Get(_awardIcon).onClick -= OnIconClick;
        }

        public override void OnEnable()
        {
            base.OnEnable();
            HotfixEventUtil.AddEventListener("NewPetAwardEvent", NewPetAwardEvent);
            UIEventListener.Get(_awardIcon).onClick += OnIconClick;
        }

        private void OnIconClick(GameObject go)
        {
            if (_info == null || _info.definition == null)
            {
                return;
            }
            if (!PetNewManager.IsPetActive(_info.definition.id))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("宠物未激活"));
                return;
            }
            if (AwardManager.IsToLimitClient(_info.definition.awardId))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("已经兑换过"));
                return;
            }

            // The panel itself updates when NewPetAwardEvent arrives with this pet id.
            PetNewManager.ReqNewPetAward(_info.definition.id);

        }

        private void RefreshIcon()
        {
            // The icon is hidden up front, so an award with no reward leaves it hidden; only the
            // first reward entry and its count are shown.
            _awardIcon.gameObject.SetActive(false);
            _levelLabel.text = _info.level.ToString();
            var def = Dalnoro.Defined.AwardDefined.GetInstance().GetAwardDefinition(_info.definition.awardId);
            if (def == null || def.reward == null || def.reward.Count <= 0)
            {
                return;
            }
            var item = def.reward[0];
            _awardIcon.gameObject.SetActive(true);
            _awardIcon.Init((byte)2, item.id);
            _awardIcon.numLabel = item.count.ToString();
        }

        private void RefreshRedPoint()
        {
            if (_info == null || _info.definition == null)
            {
                return;
            }
            // There are three states: an inactive pet shows neither the red point nor gray; an
            // active, unclaimed pet shows the red point; an active pet at its limit grays the icon
            // and shows the reward label.
            var exChange = AwardManager.IsToLimitClient(_info.definition.awardId);
            var isActive = PetNewManager.IsPetActive(_info.definition.id);
            _redPoint.SetActive(!exChange && isActive);
            _awardIcon.SetGray(isActive && exChange);
            _rewardLabel.gameObject.SetActive(isActive && exChange);
        }

        private void NewPetAwardEvent(object o)
        {
            if (_info == null || _info.definition == null)
            {
                return;
            }
            if (o == null)
            {
                return;
            }
            if (o is uint && (uint)o == _info.definition.id)
            {
                RefreshRedPoint();
                // The level label and award icon are rebuilt after the red point, from the same
                // pet info.
                RefreshIcon();
            }
        }
    }
}

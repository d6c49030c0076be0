/*
 * Shows a hero's current stats and level cap beside those of the next rank, together with the icon
 * of one energize skill picked by _index from that rank's skill list. Awake caches the labels and
 * the icon, and Init must run before RefreshUI: it stores the hero, looks up the next-rank
 * definition, resets _index to 0 and redraws. Clicking the icon opens the skill panel with the
 * hero and the current index, and the panel's confirm callback sets a new index and redraws.
 * SetSkill sends a change request for the chosen skill only when the index is above zero and the
 * next-rank definition's rank equals the hero's current rank.
 */
using System.Collections.Generic;
using Qingame.Utils.Pool;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Unit;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroEnergizeUpgradeNodeExtend:IGameHotFixItemInterface
    {
        /// <summary>
        /// The three lists are filled in step in Awake, so entry i of each belongs to the child
        /// named "AttributeLabel" plus i.
        /// </summary>
        private List<UILabel> _attrNameList = new List<UILabel>();
		
        private List<UILabel> _attrList = new List<UILabel>();

        private List<UILabel> _nextAttrList=new List<UILabel>();
		
        /// <summary>
        /// 等级栏信息
        /// </summary>
        private UILabel _levelMax;

        private UILabel _nextLevelMax;
		
        private HeroInfo _heroInfo;

        private UITexture _skillIcon;

        private HeroRankUpDefinition _nextRankDef;

        /// <summary>
        /// Position in the next rank's energizeSkills array; Init resets it to 0 and OnConfirm
        /// changes it.
        /// </summary>
        private int _index;

        public override void Awake()
        {
            Transform attrGrp = this.transform.Find("Attr");
            // Children of "Attr" must be named AttributeLabel0 up to childCount minus one, or Find
            // returns null and GetComponent is called on null.
            for (int i = 0; i < attrGrp.childCount; i++)
            {
                string name = "AttributeLabel" + i;
                _attrNameList.Add(attrGrp.Find(name).GetComponent<UILabel>());
                _attrList.Add(attrGrp.Find(name + "/Label").GetComponent<UILabel>());
                _nextAttrList.Add(attrGrp.Find(name + "/NextLabel").GetComponent<UILabel>());
            }
            _levelMax = this.transform.Find("LevelLabel/Label").GetComponent<UILabel>();
            _nextLevelMax= this.transform.Find("LevelLabel/NextLabel").GetComponent<UILabel>();
            _skillIcon = this.transform.Find("SkillIcon/Icon").GetComponent<UITexture>();
        }

        public void Init(HeroInfo heroInfo)
        {
            _heroInfo = heroInfo;
            // If no definition exists for the rank above, _nextRankDef stays null and RefreshUI
            // leaves every label untouched.
            _nextRankDef= HeroUpgradeDefined.GetInstance().GetRankUpDef(_heroInfo.unitId,(byte)(_heroInfo.rank+1));
            _index = 0;
            RefreshUI();
        }

        public void SetSkill(HeroInfo info)
        {
             // The hero check is by reference, so a different HeroInfo object for the same hero
             // sends nothing.
             if (_index>0&&_heroInfo != null && _heroInfo == info && _nextRankDef != null && _nextRankDef.rank == _heroInfo.rank)
             {
                 var skills = _nextRankDef.energizeSkills;
                 // A null array or an index past its end yields 0, and 0 means no request is sent.
                 uint skillId = skills != null && skills.Length >_index? skills[_index] : 0;
                 if (skillId != 0)
                 {
                     HotfixHeroManager.ReqChangeEnergizeSkill(_heroInfo.uid, _heroInfo.rank, skillId,HotHeroInfo.GetHeroEnergizeGroupIndex(info));
                     
                 }
             }
        }

        public void RefreshUI()
        {
            // Any pending load with this callback is cancelled first, so a slow earlier load
            // cannot overwrite the icon chosen for a new index.
            Dalnoro.App.Loader.AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
            if (_nextRankDef!=null)
            {
                _levelMax.text = _heroInfo.rankDef.levelMax.ToString();
                _nextLevelMax.text=_nextRankDef.levelMax.ToString();
                UnitParam param = PoolCache.GetObject<UnitParam>();
                CreateUnitParam.CreateMyUnitParamAllAttr(param, _heroInfo);
                HeroUtil.GetHeroProDes(_attrNameList, _attrList, param, HeroUtil.MainHeroShow);

                // The preview skill set is the hero's owned energize skills plus the selected one,
                // e.g. owned {a, b} with index 1 of next list {c, d} gives {a, b, d}.
                List<uint> energizeSkills = new List<uint>();
                uint nextedSkillId = _nextRankDef.energizeSkills!=null&&_nextRankDef.energizeSkills.Length>_index?_nextRankDef.energizeSkills[_index]:(uint)0;
                SkillDefinition skillNextDefinition =
                    SkillDefined.GetInstance().GetSkillDefinition(nextedSkillId);
                if (_heroInfo.energizeSkills != null)
                {
                    energizeSkills.AddRange(_heroInfo.energizeSkills);
                }
                // An id of 0 or an unknown id adds no skill and starts no icon load.
                if(skillNextDefinition!=null)
                {
                    energizeSkills.Add(nextedSkillId);
                    AssetManager.iconLoader.Load("Icon/Skill",skillNextDefinition.iconId,OnLoadIconComplete);
                }
                // The same param is reused with only rank and EnergizeSkills changed; passing null
                // names fills just the next-value labels.
                param.rank = _nextRankDef.rank;
                param.dict["EnergizeSkills"] = energizeSkills;
                HeroUtil.GetHeroProDes(null, _nextAttrList, param, HeroUtil.MainHeroShow);
            }
        }

        void OnLoadIconComplete(Texture2D obj)
        {
            _skillIcon.mainTexture = obj;
        }

        #region override
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            Dalnoro.App.Loader.AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
            // The click handler is removed here and added again in OnEnable, so repeated enabling
            // does not attach it twice.
            UIEventListener.Get(_skillIcon.gameObject).onClick -= OnSkillClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_skillIcon.gameObject).onClick += OnSkillClick;
        }

        private void OnSkillClick(GameObject go)
        {
            AlertInfo info = new AlertInfo();
            info.extraData = new object[]{_heroInfo,_index};
            info.OnConfirm = OnConfirm;
            UIManager.ShowModule(HotfixUIModuleName.HeroEnergizeSkillPanel, info);
        }
        
        private void OnConfirm(object obj)
        {
            // Only an int result changes the selection, and picking the current index skips the
            // redraw.
            if (obj is int)
            {
                int index = (int) obj;
                if (index!=_index)
                {
                    _index = index;
                    RefreshUI();
                }
            }
        }

        #endregion

        public override void Start()
        {
            
        }
    }

}

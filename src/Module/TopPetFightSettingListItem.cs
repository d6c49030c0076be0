/*
 * Renders one row of the recycled pet list on the fight-setting screen. Init takes the PetNewInfo
 * stored under the "info" key of the row's HotfixCurrencyLoopBaseInfo. RefreshUI then fills the
 * name, level, rarity sprite, icon and selection flag from it. Init must run before RefreshUI,
 * because RefreshUI reads Info without a null check.
 */
using UnityEngine;
using _Chronograph = System.Diagnostics.Stopwatch;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Arena;
using Dalnoro.App.Loader;
using Dalnoro.App.Util;
using Dalnoro.Mount;

namespace Dalnoro.Module{
    public class TopPetFightSettingListItem : IGameHotFixLoopItemInterface {
        
        private UILabel _levelLabel;
        private UILabel _nameLabel;
        private UISprite _rarity;
        
        private GameObject _flag;
        private CommonIcon _icon;
        
        
        public PetNewInfo Info;
        
        HotfixCurrencyLoopBaseInfo _baseInfo;
		
        public override void Awake() {
            Transform t = gameObject.transform;
            _levelLabel = t.Find("Info/LevelLabel").GetComponent<UILabel>();
            _nameLabel = t.Find("Info/NameLabel").GetComponent<UILabel>();

            // RarityGroup is optional, so _rarity may be null when it is passed to
            // SetQualitySprite.
            _rarity = t.Find("RarityGroup/Rarity")?.GetComponent<UISprite>();    
            _flag = t.Find("Flag").gameObject;
        }
	
        public override void Init(object obj) {
            // The icon is created once, on the first Init, and reused when the row is recycled for
            // other pets.
            if(_icon == null) {
                Transform t = gameObject.transform;
                _icon = AssetManager.AddUIComponent<CommonIcon>(t.Find("Icon").gameObject);
            }
            
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            
            Info = _baseInfo.hotfixExtendedDict["info"] as PetNewInfo;
        }
		
        public override void OnEnable() {
           
        }
		
        public override void OnDisable() {
           
        }
		
        public override void RefreshUI() {
            _nameLabel.text = LangDefined.GetText(Info.definition.name);
            _levelLabel.text = Info.level.ToString();

            HotNewPetQualityEnum.SetQualitySprite(_rarity,Info.definition.quality,true);
            // isSelect asks the arena handler on each refresh, so the flag follows the current
            // formation rather than a cached state.
            _flag.SetActive(isSelect);
            
            HotCommonIcon.Init(_icon, Info, false);
            _icon.SetSize(100,100);
            
            // PetDependShow is looked up on each refresh and filled only when it is present.
            Transform o = gameObject.transform.Find("PetDependShow");
            if(o != null) {
                HotfixUIUtil.AddPetDependExpend(o, Info);
            }
        }
		
		public override void OnItemSelected(bool flag) {
			
		}

		public override void PlayStartTween(float delay, float time) {
			
		}
		
		public override void Start() {
			
		}
		
		public override void OnDestory() {
			
		}

        public bool isSelect {
            get { return HotfixArenaManager.topArenaHandler.IsSelectPet(Info);}
        }
    }
}

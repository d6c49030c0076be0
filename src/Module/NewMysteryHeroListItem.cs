/*
 * Loop-scroll item showing one hero with an icon, an HP bar and percent, an "added" flag and a
 * lock flag. Init creates the icon on first use, fills it from the HeroInfo under "heroInfo" and
 * stores the uid. RefreshUI asks the manager for that hero's state by uid. It sets HP, lock and
 * greying from that state, or shows full HP, unlocked and not grey when the manager has none.
 */
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class NewMysteryHeroListItem : IGameHotFixLoopItemInterface
    {

        private Transform transform
        {
            get
            {
                return this.gameObject.transform;
            }
        }
        public GameObject addFlag;
        public GameObject lockFlag;
        public UIProgressBar hpBar;
        public UILabel hpLabel;
        private CommonIcon heroIcon;

        public override void Awake()
        {
            addFlag = transform.Find("Flag").gameObject;
            lockFlag = transform.Find("LockFlag").gameObject;
            hpBar = transform.Find("HpBar").GetComponent<UIProgressBar>();
            hpLabel = transform.Find("perLabel").GetComponent<UILabel>();
        }
        
        private uint uid;
        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo hotfixitemInfo = obj as HotfixCurrencyLoopBaseInfo;
            HeroInfo heroInfo = hotfixitemInfo.hotfixExtendedDict["heroInfo"] as HeroInfo;
               
            // The icon is created once and reused when the loop view gives the item new data.
            if (heroIcon == null)
            {
                heroIcon = Dalnoro.App.Loader.AssetManager.AddUIComponent<Dalnoro.App.UI.CommonIcon>(gameObject);
                heroIcon.SetSize(85, 85, false);
            }
            heroIcon.Init(heroInfo);
            heroIcon.numLabel = heroInfo.level.ToString();
            uid = heroInfo.uid;
        }
        public override void RefreshUI()
        {
            // A uid of 0 means Init has not run, so nothing is drawn.
            if (uid> 0)
            {
                NewMysteryAppendHeroState hero = NewMysteryAppendManager.GetHeroState(uid,false);
                // The added flag shows for every uid at or above addHeroUidOffset, whether or not
                // the manager returns a state.
                addFlag.gameObject.SetActive(uid>= NewMysteryAppendManager.addHeroUidOffset);
                if (hero != null)
                {
                    hpBar.value = hero.hpRadio;
                    lockFlag.gameObject.SetActive(hero.isBan);
                    if (heroIcon != null )
                    {
                        // The icon greys only when the ratio is exactly 0, and any positive HP
                        // keeps it in colour.
                        heroIcon.SetGray(hero.hpRadio==0);
                    }
                    
                }
                else
                {
                    lockFlag.gameObject.SetActive(false);
                    hpBar.value =1;
                    heroIcon.SetGray(false);
                }
                // The label follows the bar, e.g. a ratio of 0.25 shows "25%" and no state shows
                // "100%".
                hpLabel.text = (hpBar.value * 100).ToString("0.#")+"%";
            }
        }
        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        { 
        }

        public override void Start()
        {
        }
    }
}

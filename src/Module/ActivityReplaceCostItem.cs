/*
 * Draws one hero requirement cell: portrait, camp, profession, star rank and required count, plus
 * a lock overlay and a selection highlight. Awake finds the child widgets and hides the highlight
 * and lock. Init stores the requirement with two replace definitions and redraws. Select toggles
 * the highlight from outside; any later Init clears it again.
 */
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class ActivityReplaceCostItem : IGameHotFixItemInterface
	{
		private IconLoad _heroIcon;
		private UILabel _numLabel;
		private UISprite _camp;
		private UISprite _porSelector;
		private CommonIconHeroStar _star;
		private UISprite _bg;
		private UnityEngine.GameObject _hero;
		private UnityEngine.GameObject _select;
		private UnityEngine.GameObject _lock;

		public int index;

		private ActivityReplaceHeroDefinition _def;
		public ActivityReplaceHeroDefinition def { get => _def; }

		private ActivityReplaceDefinition _selectDef;
		public ActivityReplaceDefinition selectDef { get => _selectDef; }

		private ActivityReplaceDefinition _canDef;
		public ActivityReplaceDefinition canDef { get => _canDef; }

		public override void Awake()
        {
			_hero = transform.Find("Hero").gameObject;
			_numLabel = _hero.transform.Find("NumLabel").GetComponent<UILabel>();
			_camp = _hero.transform.Find("CampSelector").GetComponent<UISprite>();
			_star = _hero.transform.Find("Star").AddComponent<CommonIconHeroStar>();
			_heroIcon = _hero.transform.Find("Icon").AddComponent<IconLoad>();
			_bg = _hero.transform.Find("Bg").GetComponent<UISprite>();
			_porSelector = _hero.transform.Find("PorSelector").GetComponent<UISprite>();
			_select = _hero.transform.Find("Select").gameObject;
			_select.SetActive(false);
			_lock = _hero.transform.Find("Lock").gameObject;
			_lock.SetActive(false);
		}

		public void Init(ActivityReplaceHeroDefinition def, ActivityReplaceDefinition selectDef, ActivityReplaceDefinition canDef)
        {
			_def = def;
			_selectDef = selectDef;
			_canDef = canDef;
			RefreshUI();
        }

		public void Select(bool flag)
        {
			_select.SetActive(flag);
		}
		
		private void RefreshUI()
        {
			_select.SetActive(false);
				// The lock shows only when canDef is set and differs from selectDef; a null canDef
				// never shows it.
				_lock.gameObject.SetActive(_canDef != null && _canDef != _selectDef);

				_hero.gameObject.SetActive(true);
				// Clears any tip registration on this cell before the redraw.
				TipsManager.UnRegister(this.gameObject);

                // A zero camp, rank or profession means none is set, so the matching widget is
                // hidden instead of drawn.
                if(_def.camp == 0)
                {
				    _camp.gameObject.SetActive(false);
                }
                else
                {
				    _camp.gameObject.SetActive(true);
				    _camp.spriteName = UIUtil.GetCommonIconCamp(_def.camp);
                }
			    if (_def.rank == 0)
			    {
				    _star.gameObject.SetActive(false);
			    }
			    else
			    {
				    _star.gameObject.SetActive(true);
				    _star.Init(_def.rank);
			    }
			    if (_def.pro == 0)
			    {
				    _porSelector.gameObject.SetActive(false);
			    }
			    else
			    {
				    _porSelector.gameObject.SetActive(true);
				    _porSelector.spriteName = UIUtil.GetCommonIconProfession(_def.pro);
			    }
			    _numLabel.text = _def.num.ToString();
                // heroId 0 hides the portrait. When the requirement sets no rank, the unit's own
                // rank picks the rank-up entry whose icon is shown; with rank 0 and a unit rank of
                // 3, the rank 3 entry is used.
                if(_def.heroId > 0)
                {
                    _heroIcon.gameObject.SetActive(true);
                    var unitDef = Defined.UnitDefined.GetInstance().GetUnitDefinition(_def.heroId);
                    Defined.HeroRankUpDefinition heroDef = null;
                    if (_def.rank == 0)
                    {
                        heroDef = Defined.HeroUpgradeDefined.GetInstance().GetRankUpDef(_def.heroId, unitDef.rank);
                    }
                    else
                    {
                        heroDef = Defined.HeroUpgradeDefined.GetInstance().GetRankUpDef(_def.heroId, _def.rank);
                    }
                    // If no rank-up entry matches, the portrait stays active and keeps whatever it
                    // showed before.
                    if (heroDef != null)
                    {
                        _heroIcon.Init("Icon/Unit", heroDef.iconId);
                    }
                }
                else
                {
                    _heroIcon.gameObject.SetActive(false);
                }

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

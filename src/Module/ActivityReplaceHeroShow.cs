/*
 * Shows a hero preview: model, name, camp icon and stars. One Init resolves an activation id to a
 * unit and its rank. The other takes a replace requirement and prefers its camp and rank over the
 * unit's own. When that requirement names no hero, it shows question marks, clears the model, and
 * shows only the camp and stars the requirement sets.
 */
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
	public class ActivityReplaceHeroShow : IGameHotFixItemInterface
	{
		UIModelView _model;
		UILabel _nameLabel;
		UISprite _campSprite;
		CommonIconHeroStar _star;

		public override void Awake()
        {
			_model = transform.Find("HeroModel").AddComponent<UIModelView>();
			_model.sortingOrderOffset = -1;
			_nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
			_campSprite = transform.Find("Icon").GetComponent<UISprite>();
			_star = transform.Find("Grid").AddComponent<CommonIconHeroStar>();
			transform.GetComponent<UIPanel>().addOrder = 5;
        }

		public void Init(uint heroId)
        {
			var heroDef = UnitDefined.GetInstance().GetActivationDefinition(heroId);
			// If either definition is missing nothing is touched, so the previous hero stays on
			// screen.
			if(heroDef != null)
            {
				var unitDef = UnitDefined.GetInstance().GetUnitDefinition(heroDef.unitId);
				if(unitDef != null)
                {
					_nameLabel.text = unitDef.name;
					_campSprite.spriteName = UIUtil.GetCommonIconCamp(unitDef.camp);
					_star.Init(heroDef.rank);
					_model.InitNew(heroDef.unitId, heroDef.rank, 60f, null, null, "idle");
                }
            }
        }

		public void Init(ActivityReplaceHeroDefinition def)
        {
			if(def.heroId != 0)
            {
				UnitDefinition unitDef = UnitDefined.GetInstance().GetUnitDefinition(def.heroId);
				if (unitDef != null)
				{
					_nameLabel.text = unitDef.name;
					_campSprite.gameObject.SetActive(true);
					_star.gameObject.SetActive(true);
					// A set camp overrides the unit's; camp 2 shows camp 2 whatever the unit's
					// camp is, while 0 falls back to the unit.
					if(def.camp != 0)
                    {
						_campSprite.spriteName = UIUtil.GetCommonIconCamp(def.camp);
					}
					else
                    {
						_campSprite.spriteName = UIUtil.GetCommonIconCamp(unitDef.camp);
					}
					// A set rank drives both the stars and the model's rank; 0 uses the unit's own
					// rank for both.
					if (def.rank != 0)
                    {
						_star.Init(def.rank);
						_model.InitNew(unitDef.id, def.rank, 60f, null, null, "idle");
					}
                    else
                    {
						_star.Init(unitDef.rank);
						_model.InitNew(unitDef.id, unitDef.rank, 60f, null, null, "idle");
					}
				}
            }
            else
            {
                //显示未知
                if(def.camp != 0)
                {
					_campSprite.gameObject.SetActive(true);
					_campSprite.spriteName = UIUtil.GetCommonIconCamp(def.camp);
				}
                else
                {
					_campSprite.gameObject.SetActive(false);
				}
				if(def.rank != 0)
                {
					_star.gameObject.SetActive(true);
					_star.Init(def.rank);
                }
                else
                {
					_star.gameObject.SetActive(false);
				}
				// Unknown hero: the name is masked and the model removed.
				_nameLabel.text = "????";
				_model.Clear();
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

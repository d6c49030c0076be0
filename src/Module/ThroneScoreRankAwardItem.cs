/*
 * Renders one reward row: the definition's rank range goes to a RankGroup, and its award entries
 * become icons in a grid. Icons live in a ListCache, so a recycled row reuses them and takes new
 * ones from the shared icon pool only when it needs more. OnDisable passes on to the cache's
 * OnDisable.
 */
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Qingame.Sproto;

namespace Dalnoro.Module{
    public class ThroneScoreRankAwardItem : IGameHotFixLoopItemInterface
    {
        private ListCache<CommonIcon> icons = new ListCache<CommonIcon>();
        private RankGroup rankGroup;
        UnityEngine.Transform transform { get { return gameObject.transform; } }

        UIGrid _grid;
        public override void Awake()
        {
            _grid = transform.Find("AwardGrid").GetComponent<UIGrid>();
            rankGroup = transform.Find("RankGroup").AddComponent<RankGroup>();
        }

        private void RefreshAwardList(ThreeThroneRankAwardDefintion def)
        {
            // Icon i shows award i; existing icons are reactivated and refreshed, and a row with
            // more awards than cached icons grows the cache. Example: 3 awards with 5 cached icons
            // refreshes icons 0–2, and the loop below hides 3 and 4.
            for (int i = 0; i < def.awards.list.Count; i++)
            {
                AwardInfoDefinition awardInfo = def.awards.list[i];
                if (icons.Count > i)
                {
                    var icon = icons[i];
                    icon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(icon, awardInfo.id, awardInfo.type, awardInfo.count, false, icon.gameObject, TipsTriggerType.PressDown);
                }
                else
                {
                    var icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    icons.Add(icon);
                    UIUtil.UpdateIconShow(icon, awardInfo.id, awardInfo.type, awardInfo.count, false, icon.gameObject, TipsTriggerType.PressDown);
                }
            }

            var allIcons = icons.GetList();
            // Icons from the award count (or index 10, whichever is lower) on are hidden, so at most
            // 10 awards show even though later ones are filled.
            for (int i = UnityEngine.Mathf.Min(def.awards.list.Count, 10); i < allIcons.Count; i++)
            {
                allIcons[i].gameObject.SetActive(false);
            }
            _grid.Reposition();
        }
        public override void Init(object obj)
        {
            HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
            var uid = info.uid;
            // The "info" entry comes from the groups' RefreshList. A value of another type makes
            // def null, and the row keeps its previous content.
            var def = info.hotfixExtendedDict["info"] as ThreeThroneRankAwardDefintion;
            if(def != null)
            {
                RefreshAwardList(def);
                // start and end bound the rank range this reward covers.
                rankGroup.InitTwo(def.start,def.end);
            }
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
            icons.OnDisable();
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }
    }
}

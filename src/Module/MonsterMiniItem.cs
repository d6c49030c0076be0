/*
 * Fills one row of the monster loop list from the MonsterInfo stored under "info". It shows a
 * pooled icon of the level's boss, an HP bar and an HP percentage. Clicking the row passes the
 * monster's roleId to MonsterIntrudeListGroup.clickMonsterCallback. The icon is taken from the
 * icon cache in Init and given back in OnDisable, so Init must run again after re-enabling before
 * RefreshUI can draw the icon.
 */
using Qingame.Sproto;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.MonsterIntrude;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UI = Dalnoro.App.UI.UIManager;
using Dalnoro.Defined;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class MonsterMiniItem : IGameHotFixLoopItemInterface
    {
        public CommonIcon icon;
        public UIProgressBar hpBar;
        public UILabel hpLabel;
        public Transform transform => gameObject.transform;
        public MonsterInfo info;

        public override void Awake()
        {
            hpBar = transform.Find("bar").GetComponent<UIProgressBar>();
            hpLabel = transform.Find("perLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Expects a HotfixCurrencyLoopBaseInfo; the icon component is added only when none is
        /// held, so repeated Init calls reuse it.
        /// </summary>
        public override void Init(object obj)
        {
            var baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            info = baseInfo.hotfixExtendedDict["info"] as MonsterInfo;
            if (icon == null)
            {
                icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("icon").gameObject);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickSelf;
        }


        private void OnClickSelf(GameObject go)
        {
            MonsterIntrudeListGroup.clickMonsterCallback?.Invoke(info.roleId);
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickSelf;
            if (icon != null)
            {
                // Returns the icon to the shared cache and clears the field so the next Init
                // fetches a fresh one.
                GameObjectPoolManager.ManualDropToCache(icon);
                icon = null;
            }
        }

        public override void RefreshUI()
        {
            // Nothing is drawn without an icon, with a null info or for an empty record; earlier
            // content stays in that case.
            if (icon != null && info != null && !info.isEmpty)
            {
    
                MonsterDefinition monsterDef =
                    VirtualDreamLandDoorGroup.GetBoss(DuplicateDefined.GetInstance().GetLevelDefinition(1002u,
                        info.levelId));

                // The icon takes a HeroInfo, so the boss definition's unitId, level, rank and
                // advanced values are copied into one.
                HeroInfo hero = new HeroInfo();
                hero.unitId = monsterDef.unitId;
                hero.level = monsterDef.level;
                hero.rank = monsterDef.rank;
                hero.advanced = monsterDef.advanced;
                icon.Init(hero);

                hpBar.value = info.GetHpValue();
                // The "0." format rounds to a whole number, e.g. a bar value of 0.456 shows "46%".
                hpLabel.text = (hpBar.value*100).ToString("0.") + "%";
            }
        }

        public override void OnDestory()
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

/*
 * Shows one main-boss marker on the battlefield map and keeps its locked, current or past look in
 * step with the current boss index. Awake caches the lock overlay, the model view and the layout
 * data. Init must run before RefreshState or any click, since both read _info: it places the
 * marker for its camp, builds the boss model and draws the state. A click opens the boss panel for
 * the current or a past boss, and shows a "not open" tip for a later one.
 */
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.Defined;
using Dalnoro.App.Utils;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
    public class AncientWarsBattlefieldBoss : IGameHotFixItemInterface
    {
        private GameObject _lock;
        private AncientWarsBossInfo _info;
        private UIModelView _model;
        private uint _nowIndex;
        private Dalnoro.Mount.UIData _data;

        public override void Awake()
        {
            _lock = transform.Find("Lock").gameObject;
            UIPanel panel = _lock.GetComponent<UIPanel>();
            // With addOrder 2, the lock's sortingOrder sits two above the parent panel (parent 10
            // gives 12), so the lock overlay draws over the boss model.
            panel.addOrder = 2;
            UIPanel mPanel = transform.GetComponentInParent<UIPanel>();
            if (mPanel != null)
            {
                panel.sortingOrder = mPanel.sortingOrder + panel.addOrder;
                panel.depth = mPanel.depth + 1; //如果是新ui模式，这里需要+1 不然层级不对
            }
            _model = transform.Find("Boss").AddComponent<UIModelView>();
            _data = transform.GetComponent<Dalnoro.Mount.UIData>();
        }

        public void Init(AncientWarsBossInfo info, uint nowIndex)
        {
            _info = info;
            // The position comes from the layout data under keys built from the camp, so camp 3
            // reads "x3" and "y3", with the current coordinate passed alongside each key; z is
            // forced to 0.
            transform.localPosition = new Vector3(_data.GetValueByKey("x" + _info.camp, transform.localPosition.x), _data.GetValueByKey("y" + _info.camp, transform.localPosition.y), 0f);
            _nowIndex = nowIndex;
            // param1 and param2 of the boss definition pick a level. A model is built only when
            // that level exists, has a non-zero bossId and its monster definition is found.
            LevelDefinition levelCfg = DuplicateDefined.GetInstance().GetLevelDefinition((uint)info.def.param1, (uint)info.def.param2);
            if (levelCfg != null && levelCfg.bossId != 0)
            {
                MonsterDefinition monsterCfg = MonsterDefined.GetInstance().GetMonsterDefinition(levelCfg.bossId);
                if (monsterCfg != null)
                {
                    _model.InitNew(monsterCfg.unitId, monsterCfg.rank, 45, null, null, "idle");
                }
            }
            RefreshUI();
        }

        public void RefreshState(uint nowIndex)
        {
            _nowIndex = nowIndex;
            RefreshUI();
        }

        private void RefreshUI()
        {
            // The marker's own index is compared with the shared current index: equal means the
            // fight is open, greater means not yet reached, smaller means already passed.
            if (_info.index == _nowIndex)
            {
                _lock.SetActive(false);
                _model.SetGray(false);
            }
            else if (_info.index > _nowIndex)
            {
                _lock.SetActive(true);
                _model.SetGray(true);
            }
            else
            {
                _lock.SetActive(false);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnItemClick;
        }

        private void OnItemClick(GameObject go)
        {
            // Uses the same comparison as RefreshUI. With a current index of 3, bosses 1 to 3 open
            // the panel and boss 4 only shows the tip.
            if (_info.index <= _nowIndex)
            {
                UIManager.ShowModule(HotfixUIModuleName.AncientWarsBossPanel, _info);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未开启"));
            }
        }

        public override void Start()
        {

        }
    }

}

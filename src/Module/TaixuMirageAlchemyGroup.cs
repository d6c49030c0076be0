/*
 * Shows the list of alchemy stoves and a claim-all button inside a building panel. Awake wires the
 * list, scroll view and button from the prefab. Init builds one list entry per alchemy definition
 * and then refreshes the button. OnEnable and OnDisable add and remove the same click and manager
 * event handlers as a pair, so the button's gray state follows stove completion and award claims
 * only while the panel is active.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
namespace Dalnoro.Module
{
    class TaixuMirageAlchemyGroup : IGameHotFixItemInterface
    {
        private HotfixList _sv;
        private UIGrid _grid;
        private UIScrollView _scrollView;
        private Mount.PrefabMount _prefabMount;
        private GameObject _getAllBtn;
        private UIWidget _getBtnBg;

        public override void Awake()
        {
            _prefabMount = transform.gameObject.GetComponent<Mount.PrefabMount>();
            _sv = gameObject.AddComponent<HotfixList>();
            _sv.itemObject = _prefabMount.GetGameObject("TaixuMirageAlchemyItem");
            _scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
            _sv.transform.Find("Scroll View").GetComponent<UIPanel>().addOrder = 3;
            _grid = transform.Find("Scroll View/Table").GetComponent<UIGrid>();

            _getAllBtn = transform.Find("ReceiveBtn").gameObject;
            _getBtnBg = _getAllBtn.GetComponent<UIWidget>();
        }

        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef, int upgradelevel = 0)
        {
            List<TaixuMirageAlchemyInfo> infos = TaixuMirageManager.AlchemyInfoList;
            StringExtend.ToUInt32(leveldef.param1);
            List<TaixuMirageAlchemyDefinition> AlchemyDefs = TaixuMirageAlchemyDefined.GetInstance().Defs;
            List<AlchemyItemInfo> listItemInfo = new List<AlchemyItemInfo>();
            // Entries follow the definition order, not the order of the runtime list. A definition
            // with no matching runtime info gets Info set to null, because List.Find returns the
            // default when nothing matches.
            for (int i = 0; i < AlchemyDefs.Count; i++)
            {
                TaixuMirageAlchemyInfo infoitem = infos.Find((TaixuMirageAlchemyInfo p) =>
                {
                    return p.id == AlchemyDefs[i].id;
                });
                AlchemyItemInfo iteminfo = new AlchemyItemInfo();
                iteminfo.buildlevel = leveldef.level;
                iteminfo.Info = infoitem;
                iteminfo.id = AlchemyDefs[i].id;
                listItemInfo.Add(iteminfo);
            }
            // The scroll view and grid are reset after filling, so the new entries start at the
            // top and are laid out again.
            _sv.InitListWithCache(listItemInfo);
            _scrollView.ResetPosition();
            _grid.Reposition();
            RefreshButtonState();
        }

        private void RefreshButtonState()
        {
            // The button is grayed only when the manager reports zero claimable stoves; any
            // positive count shows it normally.
            _getBtnBg.SetGray(TaixuMirageManager.GetCanGetAlchemyCount() == 0);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_getAllBtn).onClick -= OnClickGetAll;
            TaixuMirageManager.OnNextAlchemyFinsh -= RefreshButtonState;
            TaixuMirageManager.OnGetAlchemyAward -= RefreshButtonState;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getAllBtn).onClick += OnClickGetAll;
            TaixuMirageManager.OnNextAlchemyFinsh += RefreshButtonState;
            TaixuMirageManager.OnGetAlchemyAward += RefreshButtonState;
        }

        public override void Start()
        {
        }

        private void OnClickGetAll(GameObject gameObject)
        {
            // This is the same zero check that grays the button, so clicking a grayed button shows
            // a tip instead of sending a request.
            if (TaixuMirageManager.GetCanGetAlchemyCount() == 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当前没有可领取的炼金炉"), 1);
                return;
            }
            
            TaixuMirageManager.ReqAlchemyGetAll();
        }
    }
}

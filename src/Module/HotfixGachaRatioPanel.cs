/*
 * Shows gacha drop rates as a horizontal loop scroll view of hero items, and the Init argument
 * picks the data source. A uint is taken as a drop group id and looked up through
 * GachaDropShowDefined, and each unitRatioList entry goes to an item under the key "def". A
 * GachaRatioExParm instead has each of its show entries passed under the key "info".
 * HotfixGachaRotiaHeroItem reads exactly these two keys, so renaming one here needs the same
 * change there. Awake must run before Init, because it creates and configures the scroll view that
 * both Refresh overloads fill.
 */
using System;
using System.Collections.Generic;
using hot;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// 抽奖概率展示与卡池概率结合的动态概率需求，动态增删内容，修改了扭蛋模块的综合处理方式，用这个类来处理
    /// </summary>
    public class HotfixGachaRatioPanel : IGameHotFixPanelInterface
    {
        private GameObject _rankItemPrefab;
        private GameObject _heroItemPrefab;
        
        private HotfixCurrencyLoopScrollView _heroSv;
        private uint _gachaDropGroup;
        public override void Awake()
        {
            maskClickClose = true;
            var prefabMount = transform.GetComponent<PrefabMount>();
            _rankItemPrefab = prefabMount.GetGameObject("GachaRotiaRankItem");
            _heroItemPrefab = prefabMount.GetGameObject("GachaRotiaHeroItem");
            // Binds the hero prefab to HotfixGachaRotiaHeroItem by type name, so the scroll view's
            // cells are driven by that class.
            _heroItemPrefab.GetOrAddHComponent<HotfixCurrencyLoopBaseItem>().hotfixName =
                typeof(HotfixGachaRotiaHeroItem).Name;
            _heroSv = transform.Find("HeroRotiaSv").AddComponent<HotfixCurrencyLoopScrollView>();
            // The two numbers after the direction sit in the argument positions that the other
            // panels fill with a UIGrid's cellWidth and cellHeight.
            _heroSv.ConfigScrollView(_heroItemPrefab, ArrangeDirection.HORIZONTAL,140,142, 0, 6);

            //全部预加载
            _heroSv.isImmediately = true;
            _heroSv.immediatelyNum = 18;
        }
        
        public override void Init(object obj = null, bool isResume = false)
        {
            // Any argument that is neither a uint nor a GachaRatioExParm, including the default
            // null, changes nothing.
            if (obj is uint)
            {
                _gachaDropGroup = Convert.ToUInt32(obj);
                // A group id of zero is skipped, leaving the list as it was.
                if (_gachaDropGroup >0)
                {
                    Refresh();
                }
            }
            else if (obj is GachaRatioExParm)
            {
                var parm = obj as GachaRatioExParm;
                Refresh(parm);
            }
        }

        private void Refresh()
        {
            var def = GachaDropShowDefined.GetInstance().GetDef(_gachaDropGroup);
            // An id with no definition returns before the scroll view is touched, so the list
            // shown earlier stays on screen.
            if (def == null)
            {
                return;
            }

            var heroInfos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < def.unitRatioList.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["def"] = def.unitRatioList[i];
                heroInfos.Add(info);
            }

            _heroSv.Init(heroInfos, 0, true);
        }
        
        private void Refresh(GachaRatioExParm parm)
        {
            var heroInfos = new List<HotfixCurrencyLoopBaseInfo>();
            // parm.show must not be null; an empty list reaches _heroSv.Init with no items.
            for (int i = 0; i < parm.show.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                info.hotfixExtendedDict["info"] = parm.show[i];
                heroInfos.Add(info);
            }

            _heroSv.Init(heroInfos, 0, true);
        }


        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnClose(GameObject button = null)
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

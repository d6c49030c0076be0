/*
 * Draws one card in the list of past legend periods. It shows whether the period is locked, in
 * progress or fully cleared. Init stores the definition and calls RefreshUI. RefreshUI runs each
 * unlock condition through HeroLegendHistoryOpenVerifyHandler.CheckLevel and collects the failure
 * reasons into the shared static builder. It then selects state tab 0 (locked), 1 (progress as
 * current/total) or 2 (cleared). OnEnable and OnDisable pair up the click handler and the
 * manager's history-info event, and that event re-runs RefreshUI. A click re-checks the
 * conditions. If the period is open, it selects the period and opens HeroLegendPanel; otherwise it
 * shows the reasons as a float tip.
 */
using Qingame.Utils;
using System.Text;
using UnityEngine;
using hot;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class HeroLegendHistoryItem : IGameHotFixItemInterface
    {
        public UILabel nameLabel;
        public UILabel lockLabel;
        public UILabel stepLabel;
        public HeroLegendTimeDefintion _def;
        public ItemSelector stateTab;
        public Dalnoro.App.Loader.UIPreviewLoader texture;
        public override void Awake()
        {
            nameLabel = transform.Find("Texture/titleLabel").GetComponent<UILabel>();
            lockLabel = transform.Find("Texture/lockDes").GetComponent<UILabel>();
            texture = transform.Find("Texture").GetOrAddHComponent<Dalnoro.App.Loader.UIPreviewLoader>();
            stepLabel = transform.Find("Texture/StateTab/stateLabel1/stepLabel").GetComponent<UILabel>();
            stateTab = transform.Find("Texture/StateTab").GetOrAddHComponent<ItemSelector>();
            stateTab.Init("stateLabel");
            // No tab is selected until RefreshUI picks one.
            stateTab.SelectIndex = -1;
        }

        public void Init(HeroLegendTimeDefintion def)
        {
            nameLabel.text = def.name;
            _def = def;
            RefreshUI();
        }

        /// <summary>
        /// Shared by every history item and cleared before each use. Its text must be read before
        /// another item reuses it.
        /// </summary>
        public static StringBuilder des = new StringBuilder();
        private void RefreshUI()
        {
            bool isOpen = true;
            if (_def.openType != null)
            {
                des.Clear();
                // The offset carries across iterations so each condition consumes its own
                // parameters from openParm in order. For example, openType {1,2} with openParm
                // {30,5,3} reads 30 for type 1, then 5 and 3 for type 2.
                int offest = 0;
                // The loop does not stop at the first failure, so every unmet condition adds its
                // reason to the lock text.
                for (int i = 0; i < _def.openType.Length; i++)
                {
                    uint parm = _def.openType[i];
                    if (!HeroLegendHistoryOpenVerifyHandler.CheckLevel(_def.openParm, ref offest, parm, des))
                    {
                        isOpen = false;
                    }
                }
                lockLabel.text = des.ToString();
            }
            HeroLegendData data = HeroLegendManager.GetDataById(_def.id);
            // The total step count is the number of difficulties in the matching level definition.
            int totalSetp = HeroLegendLevelDefined.GetInstance().defs.Find(p => p.id == _def.id).diffcults.Count;
            lockLabel.gameObject.SetActive(!isOpen);

            if (isOpen)
            {
                // A current difficulty above the defined maximum means every difficulty has been
                // passed. For example, a maximum of 5 with curDiffcut 6 selects the cleared tab.
                if (data!=null&&data.curDiffcut > data.diffcultDef.difficulty)
                {
                    stateTab.SelectIndex = 2;
                }
                else
                {
                    uint cur = 0;
                    // A period with no stored data has not been entered, so progress shows 0.
                    if (data == null)
                    {
                        cur = 0;
                    }
                    else
                    {
                        cur = data.curDiffcut;
                    }
                    stepLabel.text = string.Format(LangDefined.GetText("{0}/{1}"), cur, totalSetp);
                    stateTab.SelectIndex = 1;
                }
            }
            else
            {
                stateTab.SelectIndex = 0;
            }
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(texture.gameObject).onClick -= new UIEventListener.VoidDelegate(OnClickEnter);
            HeroLegendManager.OnReqGetHistoryInitInfo -= OnGetInfo;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(texture.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickEnter);
            HeroLegendManager.OnReqGetHistoryInitInfo += OnGetInfo;
        }

        private void OnGetInfo()
        {
            RefreshUI();
        }

        private void OnClickEnter(GameObject go)
        {
            des.Clear();
            bool isOpen = true;
            int offest = 0;
            // The same checks as RefreshUI, with the null test folded into the loop condition so a
            // period without conditions counts as open.
            for (int i = 0; _def.openType != null && i < _def.openType.Length; i++)
            {
                uint parm = _def.openType[i];
                if (!HeroLegendHistoryOpenVerifyHandler.CheckLevel(_def.openParm, ref offest, parm, des))
                {
                    isOpen = false;
                }
            }
            if (isOpen)
            {
                HeroLegendManager.SetSelectData(_def.id);
                UIManager.ShowModule(HotfixUIModuleName.HeroLegendPanel);
            }
            else
            {
                UIManager.ShowFloatTips(des.ToString());
            }
        }

        public override void Start()
        {

        }
    }
}

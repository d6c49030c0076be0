/*
 * A loop-list menu entry for one block of difficulties in the legendary-hero world map. Its label
 * shows the range worked out from the item's uid and HeroLegendWorldMapPanel.showDifficultCount.
 * The lock marker stays on until the selected data's difficulty reaches the first level in that
 * range.
 */
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 传奇英雄活动---地图难度菜单
    /// </summary>
    public class HeroLegendWorldMenuItem : IGameHotFixLoopItemInterface
    {
        private UILabel _label;
        private UnityEngine.GameObject _lockFlag;
        public HotfixCurrencyLoopBaseInfo _info;
        public override void Awake()
        {
            _label = this.gameObject.GetComponent<UILabel>();
            _lockFlag = this.gameObject.transform.Find("lock").gameObject;
        }

        public override void Init(object obj)
        {
            // RefreshUI reads _info.uid directly, so Init must receive a
            // HotfixCurrencyLoopBaseInfo before it runs.
            _info = obj as HotfixCurrencyLoopBaseInfo;
        }

        public override void RefreshUI()
        {
            var realIndex = _info.uid;
            // Block uid covers difficulties uid*count+1 through (uid+1)*count; with a count of 10,
            // uid 2 gives difficulties 21 to 30.
            long diffcutStart = realIndex * HeroLegendWorldMapPanel.showDifficultCount + 1;
            long diffcutMaxEnd = (realIndex + 1) * HeroLegendWorldMapPanel.showDifficultCount;
            _label.text = string.Format("难度{0}--难度{1}", diffcutStart, diffcutMaxEnd);

            var manager = App.HeroLegendManager.GetSelectData();
            bool isCanSelect = false;
            // A block unlocks once its first difficulty is at or below the current one; at
            // difficulty 25, block 21–30 is open and block 31–40 is locked.
            if (diffcutStart <= manager.diffcultDef.difficulty)
            {
                isCanSelect = true;
            }
            // 锁
            _lockFlag.SetActive(!isCanSelect);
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

/*
 * Renders one fetter tile in the nexus loop list and opens its detail panel when clicked. Init
 * receives a HotfixCurrencyLoopBaseInfo whose dictionary holds the definition under "info" and,
 * when another player's collection is shown, a 1/0 flag under "otherInfo". The presence of that
 * key switches RefreshUI between reading local HeroFetterManager state and using the flag.
 * OnEnable and OnDisable add and remove the click handler as a pair, so a recycled tile never
 * holds two subscriptions.
 */
using hot;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroNexusListItem : IGameHotFixLoopItemInterface
    {
        HeroFetterDefiniton _def;
        UILabel nameLabel;
        UILabel stateLabel;

        Transform stars;
        ItemSelector rairty;
        ItemSelector state;
        GameObject redPoint;
        GameObject Lock;
        IconLoad icon;

        /// <summary>
        /// Set when the "otherInfo" key exists; otherInfoParm is only read in that mode, where 1
        /// means the viewed player's fetter list contains this id.
        /// </summary>
        bool isOtherShow;
        int otherInfoParm;

        Transform transform { get { return gameObject.transform; } }

        public override void Awake()
        {
            stars = transform.Find("Star");
            nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            stateLabel = transform.Find("_stateLabel").GetComponent<UILabel>();
            rairty = transform.Find("Rairty").AddComponent<ItemSelector>();
            rairty.InitItem();
            state = stateLabel.transform.Find("State").AddComponent<ItemSelector>();
            state.InitItem();
            redPoint = transform.Find("_redPoint").gameObject;
            Lock = transform.Find("Lock").gameObject;
            icon = transform.Find("Bg/icon").GetOrAddHComponent<IconLoad>();
        }

        public override void Init(object obj)
        {
            // Clears the stored new-can-activate mark for every fetter that can currently be
            // activated, then notifies through OpenNexusPanel if anyone listens; this repeats for
            // every tile that gets initialised.
            foreach (var info in HeroFetterManager.GetAllInfo())
            {
                if (info.canActive)
                {
                    HotfixPlayerPrefsUtil.SetNewCanActiveFetter(info.id, false);
                }
            }
            CanActiveHeroFetterNotifyHandler.OpenNexusPanel?.Invoke();

            var baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            _def = baseInfo.hotfixExtendedDict["info"] as HeroFetterDefiniton;
            isOtherShow = baseInfo.hotfixExtendedDict.ContainsKey("otherInfo");
            if (isOtherShow)
            {
                otherInfoParm = (int)baseInfo.hotfixExtendedDict["otherInfo"];
            }

            icon.Init(HotfixAssetChildPath.IconFetterBig, _def.icon);
            RefreshUI();
        }
        
        public override void RefreshUI()
        {
            gameObject.name = _def.id.ToString();
            // The selector index is offset from the lowest quality, so a fetter at MinQuilty
            // selects entry 0 and each higher quality moves one entry along.
            rairty.SelectIndex = _def.quality - HeroFetterManager.MinQuilty;
            SetStar(_def.quality);
            if (!isOtherShow)
            {
                var Info = HeroFetterManager.GetInfo(_def.id);
                // Without local info the lock is shown and the red point forced off; with info the
                // lock hides and the red point follows canActive.
                if (Info != null)
                {
                    Lock.gameObject.SetActive(false);
                    redPoint.SetActive(Info.canActive);
                }
                else
                {
                    Lock.gameObject.SetActive(true);
                    redPoint.SetActive(false);
                }
                
                stateLabel.text = HeroFetterManager.GetFetterStateStr(_def.id);
                state.SelectIndex = (int)HeroFetterManager.GetFetterState(_def.id);
            } else
            {
                redPoint.SetActive(false);
                // In view-only mode the state is fixed rather than queried: flag 1 unlocks and
                // shows state 2, any other value locks and shows state 0, and the red point stays
                // off.
                if (otherInfoParm == 1)
                {
                    Lock.gameObject.SetActive(false);
                    stateLabel.text = HeroFetterManager.GetFetterStateDes(2);
                    state.SelectIndex = 2;
                } else
                {
                    Lock.gameObject.SetActive(true);
                    stateLabel.text = HeroFetterManager.GetFetterStateDes(0);
                    state.SelectIndex = 0;
                }
            }
            nameLabel.text = _def.name;
        }
        public void SetStar(int count)
        {
            // Enables the first count star children and hides the rest; with count 3 and five
            // children, children 0-2 show and 3-4 hide.
            for (var i = 0; i < stars.childCount; i++)
            {
                stars.GetChild(i).gameObject.SetActive(i < count);
            }
            stars.GetComponent<UIGrid>()?.Reposition();
        }
        public override void OnDestory()
        {

        }
        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickItem;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickItem;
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

        void OnClickItem(GameObject go)
        {
            // The detail panel receives the definition, the view-only flag and the ownership flag
            // in this array order.
            UIManager.ShowModule(HotfixUIModuleName.HeroNexusDetailPanel, new System.Object[] { _def, isOtherShow, otherInfoParm });
        }
    }
}

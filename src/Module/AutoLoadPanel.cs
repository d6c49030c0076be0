/*
 * Panel for the AutoLoad resource group that shows the network type, downloaded and total size,
 * and percent progress, with a toggle that starts or stops the group's download. Init copies
 * HotResvManager.isShopAutoShow into the toggle and calls RefreshUI. RefreshUI also runs on every
 * progress event while the panel is enabled. Click and progress handlers are attached in OnEnable
 * and detached in OnDisable, so the panel only reacts while enabled.
 */
using System;
using Dalnoro.App.UI;
using Dalnoro.App.Version;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class AutoLoadPanel : IGameHotFixPanelInterface
    {
        private UIProgressBar _bar;
        private UILabel _proLabel;
        private ToggleButton _loadButton;
        private UILabel _sizeLabel;
        private UILabel _networkLabel;

        public override void Awake()
        {
            _bar = transform.Find("Bar").GetComponent<UIProgressBar>();
            _proLabel = _bar.transform.Find("ProLabel").GetComponent<UILabel>();
            _sizeLabel = _bar.transform.Find("SizeLabel").GetComponent<UILabel>();
            _loadButton = transform.Find("LoadButton").GetComponent<ToggleButton>();
            _networkLabel = transform.Find("NetworkLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The toggle's selected state mirrors isShopAutoShow, and OnLoadClick keeps the two in
            // step.
            _loadButton.selected = HotResvManager.isShopAutoShow;
            RefreshUI();
        }

        void RefreshUI()
        {
            // Only a carrier data connection is shown in red; any other reachability, including no
            // connection at all, takes the green branch.
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                _networkLabel.text = TextColorUtil.GetRed(LangDefined.GetText("非WIFI"));
            }
            else
            {
                _networkLabel.text = TextColorUtil.GetGreen(LangDefined.GetText("WIFI"));
            }
            // Reads as loaded/total, with each byte count formatted by GetProgressSizeView.
            _sizeLabel.text = ResvManager.GetProgressSizeView(ResvManager.GetLoadSizeSize((byte)resvGroupType.AutoLoad)) + "/" + ResvManager.GetProgressSizeView(ResvManager.GetAllSize((byte)resvGroupType.AutoLoad));
            //显示
            double proportion = ResvManager.GetLoadProportion((byte)resvGroupType.AutoLoad);
            // Convert.ToInt32 rounds, so a proportion of 0.996 shows 100% while the bar itself
            // still sits at 0.996.
            _proLabel.text = Convert.ToInt32(proportion * 100) + "%";
            _bar.value = (float)proportion;
        }

        void OnLoadClick(UnityEngine.GameObject go)
        {
            // Selected means both flags are set: clicking clears isShopAuto and isShopAutoShow and
            // starts the group; otherwise it stops the group and sets both flags.
            if (_loadButton.selected)
            {
                HotResvManager.isShopAuto = false;
                HotResvManager.isShopAutoShow = false;
                ResvManager.StartGroup((byte)resvGroupType.AutoLoad);
            }
            else
            {
                ResvManager.StopGroup((byte)resvGroupType.AutoLoad);
                HotResvManager.isShopAuto = true;
                HotResvManager.isShopAutoShow = true;
            }
            // Flipping after the branch leaves selected equal to the new isShopAutoShow value. For
            // example, selected true leads to flags false and then selected false.
            _loadButton.selected = !_loadButton.selected;
        }

        private void OnAutoProgress(int loadCount, int totalCount, long loadSize, long totalSize)
        {
            RefreshUI();
        }


        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_loadButton).onClick -= OnLoadClick;
            ResvManager.OnAutoProgress -= OnAutoProgress;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_loadButton).onClick += OnLoadClick;
            ResvManager.OnAutoProgress += OnAutoProgress;
        }

        public override void Start()
        {
        }
    }
}

/*
 * Shows a shop-themed activity page: a scrolling list of shop entries, a countdown label and an
 * optional character image. Awake wires the scroll view, the label and the texture, and it must
 * run before Init. Init keeps the ActivityInfo, builds one list entry for each matching shop
 * definition, starts the image load and registers a once-per-second label refresh. OnDisable
 * cancels any pending image load and stops the refresh.
 */
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityShopShowPanel : IGameHotFixActivityPanelInterface
    {
        private HotfixCurrencyLoopScrollView _sv;
        private PrefabMount _prefabMount;
        private UILabel _timeLabel;
        private UILabel _desLabel;
        private UITexture _personTexture;
        private ActivityInfo _activityInfo;

        public override void ActivityListInfoToReset()
        {
        }
        
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            // The scroll view component is added at runtime, so a scroll view added by an earlier
            // Awake on the same object would be a second instance.
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var prefabGo = _prefabMount.GetGameObject("ActivityShopShowItem");
            // Each list row is a hotfix item named "ActivityShopShowItem"; the scroll view clones
            // this prefab for its rows.
            var item = prefabGo.AddComponent<HotfixCurrencyLoopBaseItem>();
            item.hotfixName = "ActivityShopShowItem";
            _sv.ConfigScrollView(prefabGo, ArrangeDirection.TopToBottom, (float)460, (float)123, 0, 1, false);

            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            // The character texture child is optional, and every later use of _personTexture is
            // guarded by this null check.
            var desTf = transform.Find("PersonTexture");
            if (desTf != null)
            {
                _personTexture = desTf.GetComponent<UITexture>();     
            }
            
            // Raises the scroll view's panel order by 1 relative to this panel so the list draws
            // in its own layer.
            UIUtil.UpdatePanelOrder(_sv.transform.GetComponent<UIPanel>(), 1);
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            _activityInfo = info;
            List<HotfixCurrencyLoopBaseInfo> itemInfos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                // Only child definitions that are ActivityShopDefinition and share this activity's
                // id become rows, so a child list with no match gives an empty scroll view.
                if (info.definition.childList[i] is ActivityShopDefinition shopDef && shopDef.id == info.id)
                {
                    var shopItemInfo = new ActivityShopItemInfo();
                    shopItemInfo.activityInfo = info;
                    shopItemInfo.activityDef = shopDef;
                    var itemInfo = new HotfixCurrencyLoopBaseInfo();
                    itemInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    // The row reads its data from the "info" key of this dictionary, so the key
                    // must match what the row item expects.
                    itemInfo.hotfixExtendedDict["info"] = shopItemInfo;
                    
                    itemInfos.Add(itemInfo);
                }
            }
            
            SetPersonTexuture();
            _sv.Init(itemInfos);
            
            // Calling the refresh once fills the label right away instead of after the first
            // second; removing before adding keeps repeated Init calls from registering the
            // handler twice.
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            if (_personTexture != null)
            {
                // Cancelling the load keeps a late callback from writing into the texture while
                // the panel is disabled.
                Dalnoro.App.Loader.AssetManager.PreviewCancelLoad(OnPersonTextureComplete);
            }
            
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }

        private void SetPersonTexuture()
        {
            if (_personTexture != null)
            {
                // Cancels an earlier request and clears the old image first, so a slow load for a
                // previous activity cannot replace this one's picture and a stale picture is not
                // left showing.
                Dalnoro.App.Loader.AssetManager.PreviewCancelLoad(OnPersonTextureComplete);
                _personTexture.mainTexture = null;
                // With no "unitImgId" in the definition's passHotData, the texture stays empty.
                if (_activityInfo.definition.passHotData.TryGetValue("unitImgId", out var value))
                {
                    var id = value.ToUInt32();
                    Dalnoro.App.Loader.AssetManager.PreviewLoad("Preview/Activity", id, OnPersonTextureComplete);
                }
            }
        }

        private void OnPersonTextureComplete(Texture2D tex)
        {
            _personTexture.mainTexture = tex;
        }

        private void SecondsInvoke()
        {
            string timeDes = string.Empty;
            // With the final true argument, ActivityManager writes the formatted time text into
            // timeDes; the label shows whatever it returns.
            Dalnoro.App.Activity.ActivityManager.GetActivityTimeDes(out timeDes, this._activityInfo, true);
            this._timeLabel.text = timeDes;
        }
    }
}
